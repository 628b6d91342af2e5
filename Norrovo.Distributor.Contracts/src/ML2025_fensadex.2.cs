/*
 * Builds distributed contexts for a product. The exported factory holds two object factories, a
 * vendor source read as Func<string>, and the store service, and forwards Create and the private
 * checkout builder vrr to ExecuteMethod. The nested holder classes carry captured values and
 * expose methods whose signatures match the delegates other types consume: Mz supplies the
 * configuration-store getter, checkout builder, feature list and acquire action that
 * Mw2025_fensadex takes, and MT forwards checkout writes and builds checkout data and file
 * storage. Each of them reaches the store service through pif and the vendor string through pie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvavel.Agent.Storage.Internal;

[System.ComponentModel.Composition.ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[System.ComponentModel.Composition.Export("IContextFactory")]
public sealed class ML2025_fensadex : Jalvavel.Agent.Distributor.Internal.Core.IContextFactory
{
    public readonly System.Func<Mi2025_fensadex> pic;
    public readonly System.Func<nk2025_fensadex> pid;
    /// <summary>
    /// pie is stored as object, but every use here casts it to Func&lt;string&gt; and invokes it,
    /// so it must hold such a delegate or the cast throws InvalidCastException.
    /// </summary>
    public readonly object pie;
    public readonly Mg2025_fensadex pif;
    /// <summary>
    /// Passed by MT.dpx to Sf2025_fensadex.afy.
    /// </summary>
    private readonly Sh2025_fensadex pig;

    private ML2025_fensadex(
        System.Func<Mi2025_fensadex> ca,
        System.Func<nk2025_fensadex> cb,
        object cc,
        Mg2025_fensadex cd)
    {
        pic = ca;
        pid = cb;
        pie = cc;
        pif = cd;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    Jalvavel.Agent.Distributor.IDistributedContext Jalvavel.Agent.Distributor.Internal.Core.IContextFactory.Create(Jalvavel.Agent.IProductContext productContext, string vendorName)
    {
        object[] a = new object[2];
        a[0] = productContext;
        a[1] = vendorName;
        return (Jalvavel.Agent.Distributor.IDistributedContext)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "b66ee7b570794599bd10dab77f99b156", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private Jalvavel.Agent.Distributor.ICheckoutContext vrr(y2025_fensadex ce, System.Func<IInternalConfigurationStore> cf)
    {
        object[] a = new object[2];
        a[0] = ce;
        a[1] = cf;
        return (Jalvavel.Agent.Distributor.ICheckoutContext)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "a353e953153946d1a6447751f3749b24", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// Unboxes the returned object, so a null or non-DateTime result makes the cast throw.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public System.DateTime vrs()
    {
        object[] a = new object[0];
        return (System.DateTime)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "2fa610d9df0b43f98758071319e1e771", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// pnm and pnn take no arguments and return Mi2025_fensadex and nk2025_fensadex, which matches
    /// the pic and pid delegate types. Both go through ejk.ovw, so ejk must be set first.
    /// </summary>
    private sealed class MN2025_fensadex
    {
        public MQ2025_fensadex ejk;

        public MN2025_fensadex()
        {
        }

        internal Mi2025_fensadex pnm()
        {
            return (Mi2025_fensadex)ejk.ovw(new Func<MR2025_fensadex, object>(Mi2025_fensadex.iln));
        }

        internal nk2025_fensadex pnn()
        {
            return (nk2025_fensadex)ejk.ovw(new Func<MR2025_fensadex, object>(nk2025_fensadex.qig));
        }
    }

    public sealed class Mz2025_fensadex
    {
        public Jalvavel.Agent.IProductContext yjq;
        public ML2025_fensadex yjr;
        public y2025_fensadex yjs;
        public System.Func<IInternalConfigurationStore> yjt;

        public Mz2025_fensadex()
        {
        }

        /// <summary>
        /// Returns null when the product has no configuration store, and SingleOrDefault throws
        /// InvalidOperationException when it has more than one.
        /// </summary>
        public IInternalConfigurationStore pfq()
        {
            return yjq.Stores.Configuration().All().SingleOrDefault();
        }

        /// <summary>
        /// A nested class may call the private vrr. This method fits Func&lt;ICheckoutContext&gt;,
        /// the factory type that a Lazy&lt;ICheckoutContext&gt; such as Mw's takes.
        /// </summary>
        public Jalvavel.Agent.Distributor.ICheckoutContext pfr()
        {
            return yjr.vrr(yjs, yjt);
        }

        /// <summary>
        /// pie is invoked on every call, so each call reads the vendor value afresh before passing
        /// it to pif.yuw.
        /// </summary>
        public IEnumerable<string> pfs()
        {
            return (IEnumerable<string>)yjr.pif.yuw(yjs, ((System.Func<string>)yjr.pie).Invoke(), yjt);
        }

        public void pft(Func<ISet<string>[], IEnumerable<string>> cg)
        {
            yjr.pif.yuz(yjs, ((System.Func<string>)yjr.pie).Invoke(), yjt, cg);
        }
    }

    public sealed class MT2025_fensadex
    {
        public ML2025_fensadex bdy;
        public y2025_fensadex bdz;
        public System.Func<IInternalConfigurationStore> bea;
        public System.Tuple<string, string, string> beb;
        public IInternalConfigurationStore bec;

        public MT2025_fensadex()
        {
        }

        public void dpw(object ch)
        {
            bdy.pif.yva(bdz, ch, bea);
        }

        public Sf2025_fensadex dpx()
        {
            return Sf2025_fensadex.afy(beb, ((System.Func<string>)bdy.pie).Invoke(), bdy.pig);
        }

        /// <summary>
        /// Each call creates a new storage over the store's folder "0". bec must be set or the call
        /// throws NullReferenceException.
        /// </summary>
        public Mu2025_fensadex dpy()
        {
            return new FileCheckoutStorage(bec.GetFolder("0"));
        }
    }
}
