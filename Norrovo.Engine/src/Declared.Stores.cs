// Store and licence model types of the core, declared from their callers. Members whose work is
// the hidden store or licence logic (paths, format, reading, matching) go through the protected
// entry.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

/// <summary>
/// A licence store.
/// </summary>
public interface x2025_fensadex
{
    string Name { get; }
}

/// <summary>
/// A store whose contents can be checked before use.
/// </summary>
public interface a2025_fensadex
{
}

/// <summary>
/// A store that verifies it is initialized for a product.
/// </summary>
public interface U2025_fensadex
{
    void Verify(y2025_fensadex productId);
}

/// <summary>
/// A store that keeps licence files.
/// </summary>
public interface h2025_fensadex
{
}

/// <summary>
/// A store that is initialized and uninitialized per product.
/// </summary>
public interface H2025_fensadex
{
    void Initialize(y2025_fensadex productId);
    bool Uninitialize(y2025_fensadex productId);
}

/// <summary>
/// A store that is written to.
/// </summary>
public interface i2025_fensadex
{
}

/// <summary>
/// A store that gives configuration folders.
/// </summary>
public interface B2025_fensadex
{
    string GetFolder(y2025_fensadex productId, string name);
}

/// <summary>
/// A store that holds child stores.
/// </summary>
public interface C2025_fensadex
{
    IEnumerable<x2025_fensadex> EnumerateChildStores();
}

/// <summary>
/// Builds manifest resource names.
/// </summary>
public interface po2025_fensadex
{
    string uoz(string name);
}

/// <summary>
/// Product identity: vendor, product, version.
/// </summary>
public class y2025_fensadex
{
    public y2025_fensadex(Tuple<string, string, string> productId)
    {
        Vendor = productId.Item1;
        Product = productId.Item2;
        Version = productId.Item3;
    }

    public string Vendor { get; private set; }
    public string Product { get; private set; }
    public string Version { get; private set; }
}

/// <summary>
/// Source of the configured stores.
/// </summary>
public class f2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<object> gvh(ReadOnlyCollection<Guid> storeTypeIds)
    {
        return (IEnumerable<object>)PermutedExecutionServices.ExecuteMethod(this, "af1a447fd558462c9b00182c7a848a70", "fensadex", new object[] { storeTypeIds }, null, null);
    }
}

/// <summary>
/// Opened licence store state.
/// </summary>
public class co2025_fensadex
{
}

/// <summary>
/// Decoded licence data.
/// </summary>
public class cB2025_fensadex
{
    public ce2025_fensadex dhk;
    public IEnumerable<vE2025_fensadex> dhl;
    public DateTime dhj;
    public DateTime dgz;
    public vj2025_fensadex dgy;
    public bool dhd;
    public bool dhe;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public int lcg() { return (int)PermutedExecutionServices.ExecuteMethod(this, "97f8ad37d4954c469a5db781743e6e16", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DateTime lbx() { return (DateTime)PermutedExecutionServices.ExecuteMethod(this, "e25f57526d30424db17e699c081c492e", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool lch() { return (bool)PermutedExecutionServices.ExecuteMethod(this, "dd8726b026264385b0d4b220b407acdc", "fensadex", new object[0], null, null); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<vj2025_fensadex> lcd()
    {
        return (IEnumerable<vj2025_fensadex>)PermutedExecutionServices.ExecuteMethod(this, "b7cbcc6b517442e9bfa8eaf37ba10fca", "fensadex", new object[0], null, null);
    }
}

/// <summary>
/// Licence blob reader.
/// </summary>
public class ZI2025_fensadex : LicenseEntry
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static cB2025_fensadex unb(byte[] blob, co2025_fensadex store)
    {
        return (cB2025_fensadex)PermutedExecutionServices.ExecuteMethod(null, "2b380a717abe4da5bb2bb9fff27851fb", "fensadex", new object[] { blob, store }, null, null);
    }
}

/// <summary>
/// Store checks run before a configuration folder is given.
/// </summary>
public static class ZZ2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void khf(a2025_fensadex store, y2025_fensadex productInfo)
    {
        PermutedExecutionServices.ExecuteMethod(null, "24839d92f6104d41a573c192fca31faf", "fensadex", new object[] { store, productInfo }, null, null);
    }
}

/// <summary>
/// Licence metadata source.
/// </summary>
public class K2025_fensadex
{
}

/// <summary>
/// A licensed feature.
/// </summary>
public class vj2025_fensadex
{
    public string fxz;
    public DateTime kej;
    public TimeSpan kel;
    public uint kem;
    public uint ken;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DateTime kev() { return (DateTime)PermutedExecutionServices.ExecuteMethod(this, "28db5e771ced46b8878cca396d5b648e", "fensadex", new object[0], null, null); }
}

/// <summary>
/// A licence tag.
/// </summary>
public class vE2025_fensadex
{
    public string idq;
    public string idr;
}

/// <summary>
/// Serializable licence value.
/// </summary>
public class cy2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void twj(System.IO.Stream stream) { PermutedExecutionServices.ExecuteMethod(this, "c2c61218eb74400990db4e115d905db8", "fensadex", new object[] { stream }, null, null); }
}

/// <summary>
/// Tests licence values for "not set".
/// </summary>
public static class vp2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool yeu(DateTime value) { return (bool)PermutedExecutionServices.ExecuteMethod(null, "422e18b08fe444ddb3ae70fee8517fac", "fensadex", new object[] { value }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool yeu(uint value) { return (bool)PermutedExecutionServices.ExecuteMethod(null, "91e1f2bdfad84def982fecaeeffa1258", "fensadex", new object[] { value }, null, null); }
}

/// <summary>
/// Reports failures of key and licence reading.
/// </summary>
public static class cc2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void yon(Exception e) { PermutedExecutionServices.ExecuteMethod(null, "ee4fc49f35504c2bb6786d9cc7b9262b", "fensadex", new object[] { e }, null, null); }
}

/// <summary>
/// Activation key parsing.
/// </summary>
public static class ci2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object pxj(string activationKey) { return PermutedExecutionServices.ExecuteMethod(null, "b5f2dcbacc8f4598a313f780111ce96a", "fensadex", new object[] { activationKey }, null, null); }
}

/// <summary>
/// Store metadata, built on first use.
/// </summary>
public static class pM2025_fensadex
{
    public static Lazy<IDictionary<string, string>> vpp(Func<IDictionary<string, string>> factory)
    {
        return new Lazy<IDictionary<string, string>>(factory);
    }
}

/// <summary>
/// Licence compliance level.
/// </summary>
public enum ce2025_fensadex
{
    rlo,
    rlp
}
