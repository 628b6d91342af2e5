/*
 * DistributorSession exposes Create, Address, Refresh, Release and Acquire, and each one forwards
 * its arguments to PermutedExecutionServices.ExecuteMethod. Each nested call class keeps a
 * license, plus a feature or a feature list where needed, in fields. Its Invoke then makes one
 * call on a batch allocation, product configuration or feature-acquisition contract. Use, Renew
 * and Acquire are stamped with DateTime.UtcNow at the moment Invoke runs, not when the fields are
 * set. SessionExtensions builds a ProductId from a license's tfy tuple, and PoolNameSplitter
 * breaks a pool name at colons.
 */
using System;
using System.Runtime.CompilerServices;
using Norrovo.Distributor.Contracts;
using Norrovo.Distributor.Contracts.Client.Allocation;
using Norrovo.Distributor.Contracts.Client.Allocation.Checkout;
using Norrovo.Distributor.Contracts.Client.LicenseEnumeration;
using Jalvavel.Agent.Core.Execution;

public sealed class DistributorSession
{
    public object Connection;

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static DistributorSession Create(MR2025_fensadex settings)
    {
        // ExecuteMethod gets null as its target because a static factory has no instance yet, and
        // the result is cast to DistributorSession.
        return (DistributorSession)PermutedExecutionServices.ExecuteMethod(null, "a3db3cb6c386419aa54afc969842ca6d", "D13C2557AE13FCCE010AC9F3BCFEB8FC", new object[1]
        {
            settings
        }, null, null);
    }

    public Uri Address
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (Uri)PermutedExecutionServices.ExecuteMethod(
                this, "a987d06652724b648c76ee634cc7c780", "D13C2557AE13FCCE010AC9F3BCFEB8FC", new object[0], null, null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] Refresh(Sf2025_fensadex license)
    {
        return (byte[])PermutedExecutionServices.ExecuteMethod(
            this, "6da699dd0838429fa4a735e5364abf11", "D13C2557AE13FCCE010AC9F3BCFEB8FC", new object[1]
            {
                license
            }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Release(Sf2025_fensadex license)
    {
        PermutedExecutionServices.ExecuteMethod(
            this, "ec2df395114b4cd9a3cdbfdc27822f2a", "D13C2557AE13FCCE010AC9F3BCFEB8FC", new object[1]
            {
                license
            }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] Acquire(Sf2025_fensadex license, string[] features)
    {
        return (byte[])PermutedExecutionServices.ExecuteMethod(
            this, "7deea00c090b41d3b9849ad71079cf60", "D13C2557AE13FCCE010AC9F3BCFEB8FC", new object[2]
            {
                license, features
            }, null, null);
    }

    /// <summary>
    /// Invoke fits a function from IBatchAllocation to byte[]. Before the call, License is passed
    /// through Ml2025_fensadex.oog and Feature through qX2025_fensadex.jtq.
    /// </summary>
    public sealed class UseCall
    {
        public Sf2025_fensadex License;

        public string Feature;

        public byte[] Invoke(IBatchAllocation allocation)
        {
            return allocation.Use(Ml2025_fensadex.oog(License), DateTime.UtcNow, qX2025_fensadex.jtq(Feature));
        }
    }

    public sealed class RenewCall
    {
        public Sf2025_fensadex License;

        public byte[] Invoke(IBatchAllocation allocation)
        {
            return allocation.Renew(Ml2025_fensadex.oog(License), DateTime.UtcNow);
        }
    }

    public sealed class FetchConfigurationCall
    {
        public Sf2025_fensadex License;

        public byte[] Invoke(IBatchProductConfiguration configuration)
        {
            // Unlike the other call classes, this one passes the license through ToProductId, so
            // only the second and third items of the license's tfy tuple reach the service.
            return configuration.FetchProductConfiguration(License.ToProductId());
        }
    }

    public sealed class RelinquishCall
    {
        public Sf2025_fensadex License;

        public void Invoke(IBatchAllocation allocation)
        {
            allocation.Relinquish(Ml2025_fensadex.oog(License));
        }
    }

    public sealed class AcquirableCall
    {
        public Sf2025_fensadex License;

        public PoolAvailability[] Invoke(IAcquireFeatures features)
        {
            return features.Acquirable(Ml2025_fensadex.oog(License));
        }
    }

    [Serializable]
    public sealed class PoolNameSplitter
    {
        public static Func<PoolAvailability, string[]> SplitCache;

        public static readonly DistributorSession.PoolNameSplitter Instance = new DistributorSession.PoolNameSplitter();

        public string[] Split(PoolAvailability pool)
        {
            // Split keeps empty pieces: "a:b::c" gives "a", "b", "", "c", and a name with no colon
            // gives a one-item array. A null Id or Name throws NullReferenceException.
            return pool.Id.Name.Split(':');
        }
    }

    public sealed class AcquireCall
    {
        public Sf2025_fensadex License;

        public string[] Features;

        public byte[] Invoke(IAcquireFeatures features)
        {
            return features.Acquire(Ml2025_fensadex.oog(License), DateTime.UtcNow, Features);
        }
    }
}

internal static class SessionExtensions
{
    internal static ProductId ToProductId(this Sf2025_fensadex license)
    {
        // Item1 of the tuple is not used. Item2 becomes the product name and Item3 its version, so
        // the tuple ("x", "Tool", "2.1") gives Name "Tool" and Version "2.1".
        Tuple<string, string, string> tuple = license.tfy;
        return new ProductId
        {
            Name = tuple.Item2,
            Version = tuple.Item3
        };
    }
}
