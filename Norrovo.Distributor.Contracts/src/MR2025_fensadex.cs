/*
 * Carries a qg2025_fensadex and a Uri. The static rvy builds an instance from a Uri through
 * ExecuteMethod with a null target, since no instance exists yet, and the aio getter is forwarded
 * on each read.
 */
using System;
using System.Collections.Concurrent;

public class MR2025_fensadex
{
    public qg2025_fensadex ywo;
    public System.Uri ywp;

    public MR2025_fensadex()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static MR2025_fensadex rvy(Uri co)
    {
        object[] a = new object[1];
        a[0] = co;
        return (MR2025_fensadex)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "0adf4d9c026544178b130423ee01c0cd", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// Each call makes a new Mk2025_fensadex wrapper, but every wrapper gets the same ywo, so they
    /// all reach one qg2025_fensadex; the type argument is passed on to its aoo and aon calls.
    /// </summary>
    public Mk2025_fensadex<a> rvz<a>() where a : class
    {
        return new Mk2025_fensadex<a>(ywo);
    }

    public System.Uri aio
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            object[] a = new object[0];
            return (System.Uri)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "569434ae2ed54e81befdcd1c485ffc68", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
    }
}
