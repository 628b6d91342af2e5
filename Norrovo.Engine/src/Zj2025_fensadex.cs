using System;

public static class Zj2025_fensadex
{
  /// <summary>
  /// Tuple order is vendor, product, version, matching sbd.
  /// </summary>
  public static y2025_fensadex sbc(this Tuple<string, string, string> productId)
  {
    return new y2025_fensadex(productId);
  }

  public static Tuple<string, string, string> sbd(this y2025_fensadex productInfo)
  {
    return new Tuple<string, string, string>(productInfo.Vendor, productInfo.Product, productInfo.Version);
  }
}
