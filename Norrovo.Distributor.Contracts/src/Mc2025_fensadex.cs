/*
 * Packs Vendor, Product and Version, in that order, into the triple that ohz reads as productType.
 */
using System;

public static class Mc2025_fensadex
{
    public static Tuple<string, string, string> fuv(this y2025_fensadex bi)
    {
        return new Tuple<string, string, string>(
            bi.Vendor,
            bi.Product,
            bi.Version);
    }
}
