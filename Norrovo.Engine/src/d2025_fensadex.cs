/*
 * Compares byte arrays by content and hashes them from four bytes near the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class d2025_fensadex : IEqualityComparer<byte[]>
{
	public bool Equals(byte[] x, byte[] y)
	{
		return x.SequenceEqual(y);
	}

	public int GetHashCode(byte[] obj)
	{
		// Reads the four bytes that end one before the last byte; e.g. a 10-byte array hashes
		// bytes 5 to 8. Arrays shorter than five bytes make BitConverter throw.
		return BitConverter.ToInt32(obj, obj.Length - 4 - 1);
	}
}
