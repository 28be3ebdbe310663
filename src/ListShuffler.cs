using System;
using System.Collections.Generic;

public sealed class ListShuffler
{
	private Random _random = new Random();

	public void Shuffle<T>(List<T> _SB)
	{
		for (int i = 0; i < _SB.Count; i++)
		{
			T item = _SB[i];
			_SB.RemoveAt(i);
			// Inserts among the first i + 1 places, so those items stay in uniformly random order.
			_SB.Insert(_random.Next(i + 1), item);
		}
	}
}
