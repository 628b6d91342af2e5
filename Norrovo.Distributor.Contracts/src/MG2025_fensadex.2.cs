/*
 * Exposes an MEF export named IDistributorsContext whose four members take a base Uri and report
 * whether it can connect, its vendor name, its service version and its health. Each member packs
 * the Uri into a one-element argument array and hands it, with this instance and a per-member
 * identifier, to PermutedExecutionServices.ExecuteMethod, then casts the returned object to the
 * declared type. The nested serializable class holds a shared instance and a static predicate
 * field over IServiceHealth, and checks health by calling IsHealthy.
 */
using System;
using System.ServiceModel;
using Norrovo.Distributor.Contracts.Client.Diagnostics;
using Jalvavel.Agent.Distributor;

[System.ComponentModel.Composition.ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[System.ComponentModel.Composition.Export("IDistributorsContext")]
public sealed class MG2025_fensadex : IDistributorsContext, Jalvavel.Agent.Internal.IHideObjectMembers
{
    private const string gxt = "3.2.1946";

    /// <summary>
    /// The cast unboxes the result, so a null return throws NullReferenceException and a non-bool
    /// one throws InvalidCastException; IsServiceHealthy follows the same rule.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    bool IDistributorsContext.CanConnect(Uri baseUri)
    {
        object[] a = new object[1];
        a[0] = baseUri;
        return (bool)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "d9d4b0c6a6674f45a8c94536846125c7", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    string IDistributorsContext.VendorName(Uri baseUri)
    {
        object[] a = new object[1];
        a[0] = baseUri;
        return (string)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "d646fd6975524725ba63c29bc8d3d893", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    string IDistributorsContext.ServiceVersion(Uri baseUri)
    {
        object[] a = new object[1];
        a[0] = baseUri;
        return (string)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "8579ad5faf534449a7332b751feb5c51", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    bool IDistributorsContext.IsServiceHealthy(Uri baseUri)
    {
        object[] a = new object[1];
        a[0] = baseUri;
        return (bool)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "b705baa1606f46cda96c7159bf2baa38", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    public MG2025_fensadex()
    {
    }

    /// <summary>
    /// Inside the class an unqualified GetType binds to object.GetType, not to this explicit
    /// implementation, so the call returns the runtime type without recursing.
    /// </summary>
    Type Jalvavel.Agent.Internal.IHideObjectMembers.GetType()
    {
        return GetType();
    }

    [Serializable]
    public sealed class MX2025_fensadex
    {
        public static readonly MX2025_fensadex gqu = new MX2025_fensadex();
        public static Func<IServiceHealth, bool> gqv;

        public MX2025_fensadex()
        {
        }

        /// <summary>
        /// A null argument throws NullReferenceException.
        /// </summary>
        public bool aro(IServiceHealth cn)
        {
            return cn.IsHealthy();
        }
    }
}
