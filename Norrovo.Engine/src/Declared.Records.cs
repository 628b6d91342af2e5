// Bases of the core's key, licence and request records, declared from their callers. Reading,
// writing, signing and checking a record is the hidden codec: those members go through the
// protected entry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

/// <summary>
/// Record reader.
/// </summary>
public class cn2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ncv() { PermutedExecutionServices.ExecuteMethod(this, "fdb29c379780491b96648d5e2f085424", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ncx() { PermutedExecutionServices.ExecuteMethod(this, "c71d9bfd01d449458951d23ac40c976f", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] ncy() { return (byte[])PermutedExecutionServices.ExecuteMethod(this, "adbdba9ac9e6490cbb54cf1947eb7390", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object nda() { return PermutedExecutionServices.ExecuteMethod(this, "60a53b1e9d6a45e8b1366635c9d3a9c4", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public object ndb(Type type) { return PermutedExecutionServices.ExecuteMethod(this, "bfb0680c9edb4604b2f662863d9a1845", "fensadex", new object[] { type }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool ndd() { return (bool)PermutedExecutionServices.ExecuteMethod(this, "579ad09690c14a44a200f7127a285d9c", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string nde() { return (string)PermutedExecutionServices.ExecuteMethod(this, "bda6baa7fe6848bfb69b387aa15d5a53", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int ndf() { return (int)PermutedExecutionServices.ExecuteMethod(this, "229101b4dea84a7ab14bd1fa0d0addc6", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public uint ndg() { return (uint)PermutedExecutionServices.ExecuteMethod(this, "6b0049a37f894ab3a4fba8f5c2463465", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte ndh() { return (byte)PermutedExecutionServices.ExecuteMethod(this, "318671b857244fd6b658ab3e8eed089d", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] ndi(int count) { return (byte[])PermutedExecutionServices.ExecuteMethod(this, "e088ec578df2431abc09a6607f871020", "fensadex", new object[] { count }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TimeSpan ndk() { return (TimeSpan)PermutedExecutionServices.ExecuteMethod(this, "3441b3aeae6145ce92abf6a41ad32ea3", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public DateTime ndl() { return (DateTime)PermutedExecutionServices.ExecuteMethod(this, "80bb13850d02411eacefdc9ebe3adea4", "fensadex", new object[0], null, null); }
}

/// <summary>
/// Record writer.
/// </summary>
public class cG2025_fensadex
{
    public BinaryWriter tit;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ajy() { PermutedExecutionServices.ExecuteMethod(this, "07ebf7ee65694168a4bf999de401b41b", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ajz() { PermutedExecutionServices.ExecuteMethod(this, "96c1f5769ada413bbd8f86cce4949b1c", "fensadex", new object[0], null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void akb(byte[] value) { PermutedExecutionServices.ExecuteMethod(this, "dd048866c4724062b7d9295c09a49f01", "fensadex", new object[] { value }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ake(object value) { PermutedExecutionServices.ExecuteMethod(this, "9779b19d2caa4452977f789bf64c29bb", "fensadex", new object[] { value }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void akg(object value) { PermutedExecutionServices.ExecuteMethod(this, "90f41d5410084a84a4a438dbdf18fab9", "fensadex", new object[] { value }, null, null); }
}

/// <summary>
/// A record read from a reader.
/// </summary>
public abstract class cR2025_fensadex
{
    public abstract void ytt(cn2025_fensadex reader);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> djy<T>(cn2025_fensadex reader) where T : cR2025_fensadex
    {
        return (IEnumerable<T>)PermutedExecutionServices.ExecuteMethod(null, "7e4cb46e8d534e73b094bd0c6536afc0", "fensadex", new object[] { reader }, null, new[] { typeof(T) });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void djz(cn2025_fensadex reader, Type keyType, Type valueType, IDictionary target)
    {
        PermutedExecutionServices.ExecuteMethod(null, "1691fb93815c44eb97fb4553664f1dc7", "fensadex", new object[] { reader, keyType, valueType, target }, null, null);
    }
}

/// <summary>
/// A versioned record that is also written: read from bytes, written to a writer.
/// </summary>
public abstract class cm2025_fensadex : cR2025_fensadex
{
    public Version nkj;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void qgu(cG2025_fensadex engine) { PermutedExecutionServices.ExecuteMethod(this, "aad819cff220440bb77a7184ebe8bf7d", "fensadex", new object[] { engine }, null, null); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void djv(byte[] buffer) { PermutedExecutionServices.ExecuteMethod(this, "faabe1a185f64810ab67db69783c81c1", "fensadex", new object[] { buffer }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void djx(cn2025_fensadex reader) { PermutedExecutionServices.ExecuteMethod(this, "4e86993d9e8a45108b92660720e2582e", "fensadex", new object[] { reader }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void lyc(cG2025_fensadex engine) { PermutedExecutionServices.ExecuteMethod(this, "b827517941c24224ba53a5c341997002", "fensadex", new object[] { engine }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected byte[] lyi() { return (byte[])PermutedExecutionServices.ExecuteMethod(this, "8beb2d9c00c74c798b48b663f49443b6", "fensadex", new object[0], null, null); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void lye<T>(cG2025_fensadex engine, IEnumerable<T> records) where T : cm2025_fensadex
    {
        PermutedExecutionServices.ExecuteMethod(null, "eba58cee7d6b466f9aff6d559a2a91b9", "fensadex", new object[] { engine, records }, null, new[] { typeof(T) });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void lyd(cG2025_fensadex engine, IDictionary values)
    {
        PermutedExecutionServices.ExecuteMethod(null, "682c6de57d964701824efecfce394019", "fensadex", new object[] { engine, values }, null, null);
    }
}

/// <summary>
/// A signed record: body and signature are read and written separately and the signature is
/// checked.
/// </summary>
public abstract class vQ2025_fensadex
{
    public Version nkj;
    protected byte[] unk;

    protected abstract void qeh(cn2025_fensadex reader);
    protected abstract void qei(cG2025_fensadex engine);
    protected virtual void qej(cG2025_fensadex engine) { PermutedExecutionServices.ExecuteMethod(this, "eb9dc1d356ad4e37ba3cd8fd7a04a2f3", "fensadex", new object[] { engine }, null, null); }
    protected virtual void qek(cn2025_fensadex reader) { PermutedExecutionServices.ExecuteMethod(this, "24b679396f154260acba84c00eb80e3d", "fensadex", new object[] { reader }, null, null); }
    protected abstract vG2025_fensadex qel(string value);
    protected abstract bool unn { get; }
    protected abstract bool uno { get; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void djv(byte[] buffer) { PermutedExecutionServices.ExecuteMethod(this, "c5bbc1cb88c648b28b95fd57a4766a63", "fensadex", new object[] { buffer }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void ytt(cn2025_fensadex reader) { PermutedExecutionServices.ExecuteMethod(this, "e170c26cbe09439187f05c015732fb83", "fensadex", new object[] { reader }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected bool ppj(string value) { return (bool)PermutedExecutionServices.ExecuteMethod(this, "0a5a4057548d45d2b420b037e21389d8", "fensadex", new object[] { value }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected bool dkb(Version version) { return (bool)PermutedExecutionServices.ExecuteMethod(this, "af3cb2c15b0c454b925329fb32e41afc", "fensadex", new object[] { version }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected bool lyg(cG2025_fensadex engine, Version version) { return (bool)PermutedExecutionServices.ExecuteMethod(this, "26e896ced8814d7b9a45bd72aaeb1f62", "fensadex", new object[] { engine, version }, null, null); }
}

/// <summary>
/// Computes and checks a record's checksum.
/// </summary>
public interface vG2025_fensadex
{
    byte[] wfn(byte[] buffer);
    bool wfo(byte[] buffer, byte[] signature);
}

/// <summary>
/// Checksum by a hash algorithm.
/// </summary>
public class vm2025_fensadex : vG2025_fensadex
{
    public vm2025_fensadex(string value, System.Security.Cryptography.HashAlgorithm algorithm)
    {
        PermutedExecutionServices.ExecuteMethod(this, "d2d3bd4f40ef4baebbb30dc786e12dbf", "fensadex", new object[] { value, algorithm }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[] wfn(byte[] buffer) { return (byte[])PermutedExecutionServices.ExecuteMethod(this, "69f553dae11d4343b9990e7eb1d64ff7", "fensadex", new object[] { buffer }, null, null); }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool wfo(byte[] buffer, byte[] signature) { return (bool)PermutedExecutionServices.ExecuteMethod(this, "74f85d8b5c814a65a98daf574a656469", "fensadex", new object[] { buffer, signature }, null, null); }
}

/// <summary>
/// Reads lists of records.
/// </summary>
public static class cz2025_fensadex
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> umw<T>(cn2025_fensadex reader) where T : cR2025_fensadex
    {
        return (IEnumerable<T>)PermutedExecutionServices.ExecuteMethod(null, "99ca6aca3c414571906d20f4cbfc4a5a", "fensadex", new object[] { reader }, null, new[] { typeof(T) });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> umx<T>(cn2025_fensadex reader, Version version) where T : cR2025_fensadex
    {
        return (IEnumerable<T>)PermutedExecutionServices.ExecuteMethod(null, "b4ad6d63a0c24fbdac513c78f64760f9", "fensadex", new object[] { reader, version }, null, new[] { typeof(T) });
    }
}

public enum cI2025_fensadex { }
public enum cE2025_fensadex { }
public enum cY2025_fensadex { }

namespace Norrovo.Engine
{
    /// <summary>
    /// Failure of the core's engine or codec.
    /// </summary>
    [Serializable]
    public class cd2025_fensadex : Exception
    {
        public cd2025_fensadex(string message) : base(message) { }
        public cd2025_fensadex(string format, object[] args) : base(string.Format(format, args)) { }
        public cd2025_fensadex(Exception inner, string format, params object[] args) : base(string.Format(format, args), inner) { }
        protected cd2025_fensadex(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}

namespace Norrovo.Engine.Licensing.Persistence
{
    public enum vb2025_fensadex { TotalUsageCount, WorkTime }
}
