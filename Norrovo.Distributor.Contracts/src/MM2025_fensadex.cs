/*
 * Runs the Mn2025_fensadex.xis check on a structure that carries its own marshalled size. It
 * returns true on success and false when the last Win32 error is 1150, and throws Win32Exception
 * for any other error.
 */
using System.Security.Principal;
using System.ComponentModel;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

public static class MM2025_fensadex
{
    public static bool iuu()
    {
        Mq2025_fensadex osvi = new Mq2025_fensadex();
        osvi.ldm = (uint) Marshal.SizeOf(typeof(Mq2025_fensadex));
        osvi.ldv = 1;

        var conditionMask = Mn2025_fensadex.xit(0, 128, 1);

        if (Mn2025_fensadex.xis(ref osvi, 128, conditionMask)) return true;
        int error = Marshal.GetLastWin32Error();
        if (error == 1150) return false;
        throw new Win32Exception(error);
    }
}
