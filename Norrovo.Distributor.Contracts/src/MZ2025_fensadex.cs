/*
 * Exported as ICustomStore with a TypeId metadata value. MEF builds it from the store service and
 * a configuration provider, and it lists licenses for a product through ExecuteMethod. The
 * importing constructor turns the provider's tfn into a Func<object> and chains to the second
 * constructor, which hands both values to arx for setup.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ComponentModel.Composition;
using Jalvavel.Agent.Storage.Internal;

[ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[ExportMetadata("TypeId", "2b5ad4a252b84cba9a06f1ffa3542c44")]
[Export("ICustomStore")]
public sealed class MZ2025_fensadex : r2025_fensadex
{
    public object ngc;
    public object ngd;

    /// <summary>
    /// Wrapping tfn as a delegate means the provider is asked for the configuration store id each
    /// time the delegate is invoked, not once here.
    /// </summary>
    [ImportingConstructor]
    private MZ2025_fensadex(Mg2025_fensadex storeService, Mp2025_fensadex configurationProvider)
        : this(storeService, new Func<object>(configurationProvider.tfn))
    {
    }

    private MZ2025_fensadex(Mg2025_fensadex storeService, Func<object> getConfigurationStoreId)
    {
        arx(storeService, getConfigurationStoreId);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void arx(Mg2025_fensadex ah, Func<object> ai)
    {
        object[] a = new object[2];
        a[0] = ah;
        a[1] = ai;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "106612da48c04136a3a1caf1a8ac6eab", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// As an explicit implementation, this is reachable only through r2025_fensadex. The result is
    /// cast to a sequence of object and byte-array pairs.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    IEnumerable<Tuple<object, byte[]>> r2025_fensadex.EnumerateLicenses(y2025_fensadex productId, Func<IInternalConfigurationStore> getConfigurationStoreOrDefault, string feature)
    {
        object[] a = new object[3];
        a[0] = productId;
        a[1] = getConfigurationStoreOrDefault;
        a[2] = feature;
        return (IEnumerable<Tuple<object, byte[]>>)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "f285c3c6ea764cf4ad32cc8b34fd7095", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }
}
