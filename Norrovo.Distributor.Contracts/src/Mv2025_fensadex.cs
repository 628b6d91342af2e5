/*
 * Asks MS2025_fensadex.hfg for a string using a zero handle. On success it copies the string with
 * PtrToStringAuto, frees the buffer with hfh and returns the copy; otherwise it returns null.
 */
using System;
using System.Runtime.InteropServices;

public static class Mv2025_fensadex
{
    public static object elq;

    public static string uee()
    {
        IntPtr s;
        int iLength;
        IntPtr hChannel = IntPtr.Zero;
        if (MS2025_fensadex.hfg(hChannel, -1, 10, out s, out iLength))
        {
            string license = Marshal.PtrToStringAuto(s);
            MS2025_fensadex.hfh(s);
            return license;
        }
        return null;
    }
}
