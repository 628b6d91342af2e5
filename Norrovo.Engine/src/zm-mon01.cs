/*
 * Loads a manifest resource from an assembly after a name provider has built the resource name.
 * q2025_fensadex is one such provider: it appends an underscore and a fixed suffix, so "cfg" with
 * suffix "x" becomes "cfg_x". The resource stream is then read into a byte array sized from the
 * stream's length.
 */
using System;

public class n2025_fensadex
{
	private readonly po2025_fensadex nameProvider;
	private readonly System.Reflection.Assembly assembly;

	public n2025_fensadex(po2025_fensadex a, System.Reflection.Assembly b)
	{
		assembly = b;
		nameProvider = a;
	}

	public byte[] GetManifestFileBytes(string name)
	{
		var resourcestream = assembly.GetManifestResourceStream(nameProvider.uoz(name));

		if (resourcestream == null)
		{
			// A missing resource gives a null stream, and the method throws here instead of
			// returning null.
			throw new Exception("0759a2c7-4343-4bf7-be18-49b132622c8d");
		}

		return L2025_fensadex.ReadAllBytes(resourcestream);
	}
}

public class q2025_fensadex : po2025_fensadex
{
	private readonly string permutationInfoString;

	public q2025_fensadex(string a)
	{
		permutationInfoString = a;
	}

	string po2025_fensadex.uoz(string name)
	{
		return name + "_" + permutationInfoString;
	}
}

static class L2025_fensadex
{
	public static byte[] ReadAllBytes(this System.IO.Stream stream)
	{
		// checked makes a stream longer than int.MaxValue bytes throw OverflowException instead of
		// producing a wrong size; the stream must support Length.
		var length = checked((int)stream.Length);

		var rtn = new byte[length];

		stream.Read(rtn, 0, length);

		return rtn;
	}
}
