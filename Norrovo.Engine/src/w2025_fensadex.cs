/*
 * Returns the text after the last separator and throws InvalidOperationException when the
 * separator is absent; e.g. "a_b_c" with '_' gives "c", and a trailing separator gives an empty
 * string.
 */
using System;

static class w2025_fensadex
{
	internal static string AfterLast(this string str, char separator)
	{
		var pos = str.LastIndexOf(separator);
		if (pos == -1)
		{
			throw new InvalidOperationException("{0b43a8e6-d267-456d-a0b0-1b35a9b610f1}");
		}
		return str.Substring(pos + 1);
	}
}
