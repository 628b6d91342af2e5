/*
 * Converts raw date and unsigned count values into nullable values, treating values that
 * vp2025_fensadex.yeu flags as absent.
 */
using System;

#pragma warning disable 1591

public static class LicenseValueExtensions
{
    public static System.Nullable<System.DateTime> ToNullableDate(this System.DateTime value)
    {
        if (vp2025_fensadex.yeu(value)) {
            return default(System.Nullable<System.DateTime>);
        } else {
            return new System.Nullable<System.DateTime>(value);
        }
    }

    /// <summary>
    /// Runs in two steps: first the yeu test turns the value into null, then anything above
    /// int.MaxValue is clamped. Example: 5 gives 5, and 3000000000 gives 2147483647 when yeu does
    /// not flag it.
    /// </summary>
    public static System.Nullable<int> ToNullableLimit(this uint value)
    {
        return value.ToNullableUInt().ToClampedInt();
    }

    private static System.Nullable<uint> ToNullableUInt(this uint value)
    {
        if (vp2025_fensadex.yeu(value)) {
            return default(System.Nullable<uint>);
        } else {
            return new System.Nullable<uint>(value);
        }
    }

    internal static System.Nullable<int> ToClampedInt(this System.Nullable<uint> value)
    {
        if (value == null) {
            return default(System.Nullable<int>);
        } else {
            // Clamping instead of an unchecked cast keeps large counts positive; a plain cast of
            // 3000000000 would wrap around to -1294967296.
            return new System.Nullable<int>(value.Value <= 2147483647u ? (int)value.Value : int.MaxValue);
        }
    }
}
