// Missing parts of partial core classes, declared from their callers. Plain data members forward
// to the fields the class already holds; members whose work is the hidden licence logic go
// through the protected entry.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;
using Jalvavel.Agent.Licensing;
using Jalvavel.Agent.Internal.CoreServices;

public partial class LicenseInfo
{
    string ILicense.ActivationKey { get { return activationKey; } }
    bool ILicense.IsEvaluation { get { return getStatusFlag(); } }
    DateTime ILicense.IssueDate { get { return getUtcTimestamp(); } }
    ILicenseRenewal ILicense.Renewal { get { return new LicenseRenewalInfo(getRevisionNumber, getGracePeriod); } }
    ILicenseAdvanced ILicense.Advanced { get { return getAdvanced(); } }
    IDictionary<string, string> ILicense.Tags { get { return getTags(); } }
    DateTime ILicense.ValidFrom { get { return getStartDate(); } }
    DateTime ILicense.ValidUntil { get { return getEffectiveDate(); } }
}

public partial class LicenseFeatureInfo
{
    int? IFeature.ConcurrentUsageLimit
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return (int?)PermutedExecutionServices.ExecuteMethod(this, "dae2aaa0d3774acea970b27808b4a633", "fensadex", new object[0], null, null); }
    }

    int? IFeature.TotalUsageLimit
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get { return (int?)PermutedExecutionServices.ExecuteMethod(this, "f7eb1673b77f47de822f624416b47401", "fensadex", new object[0], null, null); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IFeature lfd(vj2025_fensadex feature)
    {
        return (IFeature)PermutedExecutionServices.ExecuteMethod(null, "2986ecef0938417d9e0bd02c9a286ed6", "fensadex", new object[] { feature }, null, null);
    }
}

public sealed partial class vxb
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    byte[] ICoreActivationServices.CreateRequest(string activationKey, Tuple<string, string, string> productId, ReadOnlyCollection<Guid> storeTypeIds, object state)
    {
        return (byte[])PermutedExecutionServices.ExecuteMethod(this, "8371eda017c14831a34f0b0e161b3e2f", "fensadex", new object[] { activationKey, productId, storeTypeIds, state }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    string ICoreActivationServices.CreateManualActivationRequest(string activationKey, Tuple<string, string, string> productId, ReadOnlyCollection<Guid> storeTypeIds, object state)
    {
        return (string)PermutedExecutionServices.ExecuteMethod(this, "8b58ad07a96346b2bcca272553f9b4e1", "fensadex", new object[] { activationKey, productId, storeTypeIds, state }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    System.Threading.Tasks.Task<byte[]> ICoreActivationServices.SendRequestAsync(byte[] requestBlob, Tuple<string, string> productId)
    {
        return (System.Threading.Tasks.Task<byte[]>)PermutedExecutionServices.ExecuteMethod(this, "7b0a62b8aee34336b6bbe2867ac4be40", "fensadex", new object[] { requestBlob, productId }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    Uri ICoreActivationServices.ComputeActivationUrl(Tuple<string, string> productId, int previousAttempts)
    {
        return (Uri)PermutedExecutionServices.ExecuteMethod(this, "203f836027344841be59900a6c6c921b", "fensadex", new object[] { productId, previousAttempts }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private object ldv(Tuple<string, string> productId, string key)
    {
        return PermutedExecutionServices.ExecuteMethod(this, "c86df5383292472684561b0c452cbe3d", "fensadex", new object[] { productId, key }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private object ldw(Tuple<string, string> productId, string key)
    {
        return PermutedExecutionServices.ExecuteMethod(this, "b5ebb14dda2e4d97b2f8553c772f4bab", "fensadex", new object[] { productId, key }, null, null);
    }
}

public partial class c2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<Tuple<Func<cB2025_fensadex, bool>, IEnumerable<LicenseEntry>>> cdk(po2025_fensadex options, System.Reflection.Assembly assembly, y2025_fensadex productId)
    {
        return (IEnumerable<Tuple<Func<cB2025_fensadex, bool>, IEnumerable<LicenseEntry>>>)PermutedExecutionServices.ExecuteMethod(null, "9cfa3ac692fa4f99ac3b68fe2ffd5f01", "fensadex", new object[] { options, assembly, productId }, null, null);
    }
}

public partial class X2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static X2025_fensadex nvt()
    {
        return (X2025_fensadex)PermutedExecutionServices.ExecuteMethod(null, "839dc8f38c6d49088851704e1525c2a6", "fensadex", new object[0], null, null);
    }
}

public static partial class ZS2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<x2025_fensadex> otv(f2025_fensadex storeSource, ReadOnlyCollection<Guid> storeTypeIds, y2025_fensadex productId)
    {
        return (IEnumerable<x2025_fensadex>)PermutedExecutionServices.ExecuteMethod(null, "820ca6462b50412dba113be9ba0cf309", "fensadex", new object[] { storeSource, storeTypeIds, productId }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<LicenseEntry> otx(x2025_fensadex store, y2025_fensadex productId)
    {
        return (IEnumerable<LicenseEntry>)PermutedExecutionServices.ExecuteMethod(null, "7b48a4c25f574b02932c6195ee2c3cb2", "fensadex", new object[] { store, productId }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<ZI2025_fensadex> oty(x2025_fensadex store, y2025_fensadex productId, bool flag)
    {
        return (IEnumerable<ZI2025_fensadex>)PermutedExecutionServices.ExecuteMethod(null, "5da290af73dd400cb21e1f3b2ceeb054", "fensadex", new object[] { store, productId, flag }, null, null);
    }
}

public partial class qL2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal object qol(qN2025_fensadex call)
    {
        return PermutedExecutionServices.ExecuteMethod(this, "35aa5b603a92449592498defb69680f2", "fensadex", new object[] { call }, null, null);
    }
}

public partial class LicenseStoreReader
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool uht(Tuple<LicenseEntry, cB2025_fensadex> entry, Func<cB2025_fensadex, bool> filter)
    {
        return (bool)PermutedExecutionServices.ExecuteMethod(this, "7d437bdde9254a478119fc32a75daa55", "fensadex", new object[] { entry, filter }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] uhz(Tuple<LicenseEntry, cB2025_fensadex> entry, Func<cB2025_fensadex, bool> filter, string key)
    {
        return (byte[])PermutedExecutionServices.ExecuteMethod(this, "99a36d3dc66041259c33c527ffa7eb0c", "fensadex", new object[] { entry, filter, key }, null, null);
    }
}

public partial class ObservableProvider
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Tuple<object, IObservable<object>> xfg(string key)
    {
        return (Tuple<object, IObservable<object>>)PermutedExecutionServices.ExecuteMethod(this, "4bb475a7d8724c9e9d083d0d1199aff6", "fensadex", new object[] { key }, null, null);
    }
}

public partial class LicenseFeatureKeyExtractor
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Func<cB2025_fensadex, bool> jii(object store)
    {
        return (Func<cB2025_fensadex, bool>)PermutedExecutionServices.ExecuteMethod(this, "d8380e419a7e4e458a26db8992bf5983", "fensadex", new object[] { store }, null, null);
    }
}
