using System;
using System.Collections.Generic;

public sealed class ListShuffler
{
	private Random _random = new Random();

	public void Shuffle<T>(List<T> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			T item = list[i];
			list.RemoveAt(i);
			// Inserts among the first i + 1 places, so those items stay in uniformly random order.
			list.Insert(_random.Next(i + 1), item);
		}
	}
}
