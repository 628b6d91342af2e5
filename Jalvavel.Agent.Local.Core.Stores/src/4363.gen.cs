/*
 * Keeps license data for products in a store rooted at a directory path, which the constructor
 * receives and holds in ahd. Derived classes supply the path lookups, migration checks, the
 * lazy-initialization flag and access setup. The public methods b, e, f, g, h and i forward to
 * those internal abstract members, so code outside the assembly can reach them. Each other method
 * and property hands its work to PermutedExecutionServices.ExecuteMethod with the instance (null
 * for the static pyt), an identifier and its arguments, then casts the returned object. A nested
 * class holds one shared instance and three predicates over FileSystemAccessRule values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using Jalvavel.Agent.Core.Execution;

public abstract class SF2025_fensadex : x2025_fensadex, a2025_fensadex, U2025_fensadex, h2025_fensadex
{
    /// <summary>
    /// Root directory of the store; it is readonly, so it stays fixed for the life of the instance.
    /// </summary>
    public readonly string ahd;
    internal abstract bool StoreIsLazyInitialized { get; }
    internal abstract void InitializeAccess(string path);
    public abstract string Name { get; }
    internal abstract string GetLicensePath(y2025_fensadex productId);
    public abstract string ic();
    internal abstract string GetWritableLicensePath(y2025_fensadex productId);
    internal abstract bool StoreNeedsMigration(y2025_fensadex productId);
    internal abstract void MigrateStore(y2025_fensadex productId);
    /// <summary>
    /// The constructor is internal, so only types in this assembly can derive from this class; the
    /// path is stored as given, with no null or existence check.
    /// </summary>
    internal SF2025_fensadex(string rootPath)
    {
        ahd = rootPath;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<Tuple<string, byte[]>> ce(y2025_fensadex productId)
    {
        // ExecuteMethod returns object, and the cast turns it into the declared type; a result of
        // any other type makes the cast throw InvalidCastException.
        return (IEnumerable<Tuple<string, byte[]>>)PermutedExecutionServices.ExecuteMethod(this, "436077d013fb4749b934fca076a0ab4b", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<FileInfo> pys(string directoryPath)
    {
        return (IEnumerable<FileInfo>)PermutedExecutionServices.ExecuteMethod(this, "bf448294f5a7472c8ccb3b4f7c160f04", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{  directoryPath}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Tuple<string, byte[]> pyt(FileInfo file)
    {
        // pyt is static, so null is passed in place of an instance.
        return (Tuple<string, byte[]>)PermutedExecutionServices.ExecuteMethod(null, "df1818f06cc24cffaa83940dab372f44", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{  file}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool wd(string activationKey, y2025_fensadex productId)
    {
        // A null result would make this unboxing cast throw NullReferenceException, because bool
        // cannot hold null.
        return (bool)PermutedExecutionServices.ExecuteMethod(this, "e52d5506b5fe41aaa4f18c0a3192b92f", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{  activationKey,  productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ws(byte[] licenseData, string activationKey, y2025_fensadex productId)
    {
        PermutedExecutionServices.ExecuteMethod(this, "15532d3632ed403eb9554c85bb562a75", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{  licenseData,  activationKey,  productId}, null, null);
    }

    public string unl
    {[MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (string)PermutedExecutionServices.ExecuteMethod(this, "767d2ea56e4243ee87a6eb5afdac7acb", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[0], null, null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string wr()
    {
        return (string)PermutedExecutionServices.ExecuteMethod(this, "82818af0fab142e389f76455f604e4d9", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[0], null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void U2025_fensadex.Verify(y2025_fensadex productId)
    {
        // Explicit interface implementation, so it can only be called through a U2025_fensadex
        // reference.
        PermutedExecutionServices.ExecuteMethod(this, "8f3ec0fd3da9467b835950fd71c58cf7", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public DirectoryInfo pyz(y2025_fensadex productId)
    {
        return (DirectoryInfo)PermutedExecutionServices.ExecuteMethod(this, "8f42a2930b3645e9bbc54c7d9ecf34e2", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool viv(y2025_fensadex productId)
    {
        return (bool)PermutedExecutionServices.ExecuteMethod(this, "3224affd10bd46599266a0ffd1d7b431", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void pzi(y2025_fensadex productId)
    {
        PermutedExecutionServices.ExecuteMethod(this, "7f10cad6bc9a45b3a984dec0278bc298", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal void pzn(y2025_fensadex productId)
    {
        PermutedExecutionServices.ExecuteMethod(this, "023b91c570a84500ad56dd25bf8e3d84", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }
    /// <summary>
    /// Public entry point to the internal abstract GetLicensePath, which runs whichever override
    /// the concrete store defines.
    /// </summary>
    public string b(y2025_fensadex productId)
    {
        return GetLicensePath(  productId);
    }
    public bool e()
    {
        return StoreIsLazyInitialized;
    }
    public string f(y2025_fensadex productId)
    {
        return GetWritableLicensePath(  productId);
    }
    public bool g(y2025_fensadex productId)
    {
        return StoreNeedsMigration(  productId);
    }
    /// <summary>
    /// Forwards to InitializeAccess, whose behaviour depends entirely on the derived class.
    /// </summary>
    public void h(string path)
    {
        InitializeAccess(  path);
    }
    public void i(y2025_fensadex productId)
    {
        MigrateStore(  productId);
    }

    /// <summary>
    /// Holds a shared instance and three filters over access rules: whether a rule allows access,
    /// which rights it grants, and whether those rights include Write.
    /// </summary>
    [Serializable]
    public sealed class SA2025_fensadex
    {
        /// <summary>
        /// Single shared instance; nothing in this class assigns the static delegate fields k, l
        /// and m.
        /// </summary>
        public static readonly SA2025_fensadex j = new SA2025_fensadex();
        public static Func<FileSystemAccessRule, bool> k;
        public static Func<FileSystemAccessRule, FileSystemRights> l;
        public static Func<FileSystemRights, bool> m;

        public SA2025_fensadex()
        {
        }

        public bool pur(FileSystemAccessRule rule)
        {
            // Deny rules return false, so only Allow entries pass this filter.
            return rule.AccessControlType == AccessControlType.Allow;
        }
        public FileSystemRights pus(FileSystemAccessRule rule)
        {
            return rule.FileSystemRights;
        }
        public bool put(FileSystemRights rights)
        {
            // HasFlag is true only if every bit of Write is set, and FileSystemRights.Write
            // combines several bits, so a value holding only WriteData yields false.
            return rights.HasFlag(FileSystemRights.Write);
        }
    }
}
