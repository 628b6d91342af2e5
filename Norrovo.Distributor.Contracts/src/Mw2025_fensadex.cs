/*
 * Implements IDistributedContext from delegates supplied at construction. Checkout comes from a
 * Lazy, so its factory runs on the first read and a successful result is reused. Features, Acquire
 * and the FeaturesUpdated add and remove accessors are forwarded to ExecuteMethod on this
 * instance. The feature-list and acquire delegates have the shapes of pfs and pft on
 * ML2025_fensadex.Mz2025_fensadex, and the Lazy factory has the shape of its pfr.
 */
using System;
using System.Collections.Generic;
using Jalvavel.Agent.Distributor.Internal.Core;

public sealed class Mw2025_fensadex : Jalvavel.Agent.Distributor.IDistributedContext, Jalvavel.Agent.Internal.IHideObjectMembers
{
    private readonly Lazy<Jalvavel.Agent.Distributor.ICheckoutContext> ttf;
    public readonly System.Func<System.Collections.Generic.IEnumerable<string>> ttg;
    public readonly Action<System.Func<System.Collections.Generic.ISet<string>[], System.Collections.Generic.IEnumerable<string>>> tth;
    public readonly nL2025_fensadex tti;

    public Mw2025_fensadex(
        Lazy<Jalvavel.Agent.Distributor.ICheckoutContext> ci,
        System.Func<System.Collections.Generic.IEnumerable<string>> cj,
        Action<System.Func<System.Collections.Generic.ISet<string>[], System.Collections.Generic.IEnumerable<string>>> ck,
        nL2025_fensadex cl)
    {
        tti = cl;
        tth = ck;
        ttg = cj;
        ttf = ci;
    }

    /// <summary>
    /// Reading Checkout is what triggers the checkout factory, so a context whose Checkout is never
    /// read never builds one.
    /// </summary>
    Jalvavel.Agent.Distributor.ICheckoutContext Jalvavel.Agent.Distributor.IDistributedContext.Checkout
    {
        get { return ttf.Value; }
    }

    ISet<string> Jalvavel.Agent.Distributor.IDistributedContext.Features
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            object[] a = new object[0];
            return (ISet<string>)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "7986bbfe30204d18b223efeaabaf263a", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
    }

    /// <summary>
    /// The selector maps an array of feature sets to a sequence of names and is passed through
    /// unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void Jalvavel.Agent.Distributor.IDistributedContext.Acquire(System.Func<System.Collections.Generic.ISet<string>[], System.Collections.Generic.IEnumerable<string>> selector)
    {
        object[] a = new object[1];
        a[0] = selector;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "740e78ec70e64fdf9a6fcd0ff20105a7", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// Handlers go to ExecuteMethod rather than into a field of this class, so the subscription
    /// list is kept wherever that call keeps it.
    /// </summary>
    event System.EventHandler<System.EventArgs> Jalvavel.Agent.Distributor.IDistributedContext.FeaturesUpdated
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        add
        {
            object[] a = new object[1];
            a[0] = value;
            Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "711072c4cf64459794efeba74e7de737", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        remove
        {
            object[] a = new object[1];
            a[0] = value;
            Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "e02bd481043b4de6aec5f85fceb9534a", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
    }

    /// <summary>
    /// An unqualified GetType here binds to object.GetType, so the call returns the runtime type
    /// without recursing.
    /// </summary>
    Type Jalvavel.Agent.Internal.IHideObjectMembers.GetType()
    {
        return GetType();
    }
}
