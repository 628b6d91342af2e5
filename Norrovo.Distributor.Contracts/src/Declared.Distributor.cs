// Distributor client types of the core, declared from their callers. Members whose work is the
// hidden distributor logic (licence client, sessions, signing, bindings) go through the protected
// entry.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Jalvavel.Agent.Core.Execution;
using Jalvavel.Agent.Storage.Internal;

/// <summary>
/// Licence client of the distributor.
/// </summary>
public class nk2025_fensadex
{
    public Uri hom;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] qij(Sf2025_fensadex credentials) { return (byte[])PermutedExecutionServices.ExecuteMethod(this, "e81f21e60789453283103ef889d93494", "fensadex", new object[] { credentials }, null, null); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object qig(MR2025_fensadex settings) { return PermutedExecutionServices.ExecuteMethod(null, "5c8eb287da43434eb2fbe4a838b98662", "fensadex", new object[] { settings }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void qik(Sf2025_fensadex credentials) { PermutedExecutionServices.ExecuteMethod(this, "ff6ca710d7f441068ee8da15c61ad660", "fensadex", new object[] { credentials }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] qim(Sf2025_fensadex credentials, string[] features) { return (byte[])PermutedExecutionServices.ExecuteMethod(this, "16c19d82eac54d059863495f3b979061", "fensadex", new object[] { credentials, features }, null, null); }
}

/// <summary>
/// Distributed licence source of one product.
/// </summary>
public class nL2025_fensadex
{
}

/// <summary>
/// A licence source.
/// </summary>
public interface nM2025_fensadex
{
    Tuple<bool, object> vnf(Func<byte[], string, bool> validator);
    object jgo { get; }
}

/// <summary>
/// Local storage of checked-out licences.
/// </summary>
public interface Mu2025_fensadex
{
    bool wlj(string key);
    byte[] wlk(string key);
    void wll(string key, byte[] content);
    void wlm(string key);
}

/// <summary>
/// Checkout client of the distributor.
/// </summary>
public class Mi2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static object iln(MR2025_fensadex settings) { return PermutedExecutionServices.ExecuteMethod(null, "5603a7ae759449d7916fffeecdd568c5", "fensadex", new object[] { settings }, null, null); }
}

/// <summary>
/// Settings of the distributor store service.
/// </summary>
public class Ma2025_fensadex
{
}

/// <summary>
/// Checkout storage of one product.
/// </summary>
public class Mo2025_fensadex
{
}

/// <summary>
/// Makes checkout storage for a configuration store.
/// </summary>
public class MF2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object ucs(Func<IInternalConfigurationStore> store) { return PermutedExecutionServices.ExecuteMethod(this, "8179301f920348558183269ed68d1aed", "fensadex", new object[] { store }, null, null); }
}

/// <summary>
/// Context of a destruction monitor.
/// </summary>
public class MK2025_fensadex
{
}

/// <summary>
/// Source watched by a destruction monitor.
/// </summary>
public class Mf2025_fensadex
{
}

/// <summary>
/// Refreshing licence client.
/// </summary>
public class nq2025_fensadex
{
}

/// <summary>
/// Makes channel factories for contracts.
/// </summary>
public interface nH2025_fensadex
{
    ChannelFactory<T> xwz<T>(Uri address);
}

/// <summary>
/// Channel factories of one distributor.
/// </summary>
public class nh2025_fensadex
{
    public nh2025_fensadex(na2025_fensadex settings, nH2025_fensadex bindingProvider, ql2025_fensadex resolver)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected ChannelFactory<T> ksv<T>() where T : class
    {
        return (ChannelFactory<T>)PermutedExecutionServices.ExecuteMethod(this, "58b43d3fa9254ca4b00df171628199c4", "fensadex", new object[0], null, new[] { typeof(T) });
    }
}

/// <summary>
/// Plain (unsigned) channels of one distributor.
/// </summary>
public class nf2025_fensadex : nh2025_fensadex
{
    public nf2025_fensadex(na2025_fensadex settings, nH2025_fensadex bindingProvider, ql2025_fensadex resolver)
        : base(settings, bindingProvider, resolver)
    {
    }

    public nU2025_fensadex<T> mwd<T>() where T : class
    {
        return new nU2025_fensadex<T>(ksv<T>());
    }
}

/// <summary>
/// A channel of a contract.
/// </summary>
public class nU2025_fensadex<T> : ServiceProxy<T> where T : class
{
    public nU2025_fensadex(ChannelFactory<T> factory)
        : base(factory)
    {
    }

    public virtual TResult slh<TResult>(Func<T, TResult> call)
    {
        return Invoke(call);
    }

    protected void gws()
    {
        CreateChannel();
    }

    protected void gwt()
    {
        AbortChannel();
    }

    protected object gwu<TResult>(Func<T, TResult> call)
    {
        return InvokeChannel(call);
    }
}

/// <summary>
/// Distributor settings: the base address of a contract.
/// </summary>
public abstract class na2025_fensadex
{
    public abstract Uri shm(string contractName);
}

/// <summary>
/// Names the contracts.
/// </summary>
public class ql2025_fensadex
{
}

/// <summary>
/// Default contract naming.
/// </summary>
public class qZ2025_fensadex : ql2025_fensadex
{
}

/// <summary>
/// Signed session messages.
/// </summary>
public static class pm2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] CreateSignedSessionRequestMessage(Guid session) { return (byte[])PermutedExecutionServices.ExecuteMethod(null, "99fc96373a594e9e85e70937b654bfbe", "fensadex", new object[] { session }, null, null); }
}

/// <summary>
/// Licence source of one product: lists licences for a feature.
/// </summary>
public interface r2025_fensadex
{
    IEnumerable<Tuple<object, byte[]>> EnumerateLicenses(y2025_fensadex productId, Func<IInternalConfigurationStore> getConfigurationStoreOrDefault, string feature);
}

/// <summary>
/// Message schema: field numbers of message keys.
/// </summary>
public class Lv2025_fensadex
{
    private readonly Dictionary<int, string> fields = new Dictionary<int, string>();

    public void Add(int fieldNumber, string key)
    {
        fields.Add(fieldNumber, key);
    }
}

/// <summary>
/// Terminal services session queries.
/// </summary>
internal static class MS2025_fensadex
{
    [DllImport("wtsapi32.dll", EntryPoint = "WTSQuerySessionInformation", CharSet = CharSet.Auto, SetLastError = true)]
    internal static extern bool hfg(IntPtr hServer, int sessionId, int infoClass, out IntPtr buffer, out int bytesReturned);

    [DllImport("wtsapi32.dll", EntryPoint = "WTSFreeMemory")]
    internal static extern void hfh(IntPtr memory);
}

/// <summary>
/// Windows version checks.
/// </summary>
internal static class Mn2025_fensadex
{
    [DllImport("kernel32.dll", EntryPoint = "VerSetConditionMask")]
    internal static extern ulong xit(ulong conditionMask, uint typeMask, byte condition);

    [DllImport("kernel32.dll", EntryPoint = "VerifyVersionInfoW", SetLastError = true)]
    internal static extern bool xis(ref Mq2025_fensadex versionInfo, uint typeMask, ulong conditionMask);
}

/// <summary>
/// OSVERSIONINFOEX.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct Mq2025_fensadex
{
    public uint ldm;
    public uint MajorVersion;
    public uint MinorVersion;
    public uint BuildNumber;
    public uint PlatformId;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
    public string CSDVersion;
    public ushort ServicePackMajor;
    public ushort ServicePackMinor;
    public ushort SuiteMask;
    public byte ldv;
    public byte Reserved;
}
