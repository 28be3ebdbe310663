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
			// Count excludes the removed item; with one item, Next(0) returns 0.
			_SB.Insert(_random.Next(_SB.Count), item);
		}
	}
}
