/*
 * Renders a three-part product id as quoted parts joined by slashes, optionally stripping a
 * trailing contact from the vendor part.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

internal static class ProductIdFormatter {
    internal static string FormatProductId(Tuple<string, string, string> productId) {
        return string.Format(CultureInfo.InvariantCulture, "\"{0}\"/\"{1}\"/\"{2}\"", StripVendorContact(productId.Item1), productId.Item2, productId.Item3);
    }

    internal static string FormatRawProductId(Tuple<string, string, string> productId) {
        return string.Format(CultureInfo.InvariantCulture, "\"{0}\"/\"{1}\"/\"{2}\"", productId.Item1, productId.Item2, productId.Item3);
    }

    private static string StripVendorContact(string vendorName) {
        // The greedy group keeps everything before the last " - " that still has an "@" after it.
        // "V - a@b" gives "V", and "A - B - c@d" gives "A - B". A null name makes Regex.Match
        // throw.
        var match = Regex.Match(vendorName, "^(.*) - .*@.*$");
        if (!match.Success) {
            return vendorName;
        }

        return match.Groups[1].Value;
    }
}
