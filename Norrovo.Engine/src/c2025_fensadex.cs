public partial class c2025_fensadex : x2025_fensadex, i2025_fensadex
{
	public byte[] Data;

	string x2025_fensadex.Name
	{
		// Name is reachable only through the x2025_fensadex interface, and it yields null.
		get { return null; }
	}
}
