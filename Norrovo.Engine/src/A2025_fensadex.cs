/*
 * Captures whatever twj puts into a fresh in-memory stream and returns that stream's contents as a
 * byte array.
 */
using System.IO;

public static class A2025_fensadex
{
	public static byte[] ToBytes(this cy2025_fensadex source)
	{
		var stream = new MemoryStream();
		source.twj(stream);
		return stream.ToArray();
	}
}
