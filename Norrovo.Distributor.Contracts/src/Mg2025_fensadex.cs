/*
 * Exported store service that other types call with a product id, a vendor value and a
 * configuration-store getter. Mz.pfs calls yuw for a feature list, Mz.pft calls yuz with a
 * selector, and MT.dpw calls yva with checkout data. The settings setup, every operation, Dispose
 * and the yvb handler are forwarded to ExecuteMethod on this instance. The nested holder resolves
 * nk2025_fensadex through MQ2025_fensadex.ovw and Mo2025_fensadex through MF2025_fensadex.ucs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Jalvavel.Agent.Storage.Internal;

[Export]
public sealed class Mg2025_fensadex : IDisposable
{
    /// <summary>
    /// Like MQ2025_fensadex.ovw, this passes "fensadex" as the second argument and returns the raw
    /// object; Mz.pfs casts it to IEnumerable&lt;string&gt;.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object yuw(y2025_fensadex productId, object vendor, Func<IInternalConfigurationStore> store)
    {
        return Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "df47cae158634ecfb546cbea29f4a35f", "fensadex", new object[] { productId, vendor, store }, null, null);
    }

    public object vbd;

    /// <summary>
    /// The constructor is private and takes settings, which yuv processes before the instance is
    /// returned.
    /// </summary>
    private Mg2025_fensadex(Ma2025_fensadex settings)
    {
        yuv(settings);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void yuv(Ma2025_fensadex an)
    {
        object[] a = new object[1];
        a[0] = an;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "5d4008f46c4b407492b24e733e8d9df1", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void yuz(y2025_fensadex ay, object az, Func<IInternalConfigurationStore> ba, Func<ISet<string>[], IEnumerable<string>> bb)
    {
        object[] a = new object[4];
        a[0] = ay;
        a[1] = az;
        a[2] = ba;
        a[3] = bb;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "cfcde08381844103be783436a2636127", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void yva(y2025_fensadex bc, object bd, Func<IInternalConfigurationStore> be)
    {
        object[] a = new object[3];
        a[0] = bc;
        a[1] = bd;
        a[2] = be;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "af4bc32180b2417a8e63f242d5e6806e", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// As an explicit implementation, disposal runs only through an IDisposable reference, such as
    /// the one a container or a using block holds.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
        object[] a = new object[0];
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "0e4809d6844a4eea865f2624def18bd9", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// The (object, EventArgs) signature lets this method be attached as an EventHandler.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void yvb(object bf, EventArgs bg)
    {
        object[] a = new object[2];
        a[0] = bf;
        a[1] = bg;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "191d22eff75043408499e7e79f26c2a3", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    private sealed class Md2025_fensadex
    {
        public MQ2025_fensadex toc;
        public MF2025_fensadex tod;

        public Md2025_fensadex()
        {
        }

        internal nk2025_fensadex eav()
        {
            return (nk2025_fensadex)toc.ovw(new Func<MR2025_fensadex, object>(nk2025_fensadex.qig));
        }

        /// <summary>
        /// tod must be set before the call. The getter bh is passed through unchanged, and the
        /// result is cast to Mo2025_fensadex.
        /// </summary>
        internal Mo2025_fensadex eaw(Func<IInternalConfigurationStore> bh)
        {
            return (Mo2025_fensadex)tod.ucs(bh);
        }
    }
}
