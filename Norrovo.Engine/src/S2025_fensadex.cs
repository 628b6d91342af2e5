/*
 * Produces a lazy sequence holding exactly one item, which is yielded when the sequence is
 * enumerated.
 */
using System.Collections.Generic;

public static class S2025_fensadex
{
	public static IEnumerable<T> Once<T>(T item)
	{
		yield return item;
	}
}
