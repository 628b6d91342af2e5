/*
 * Registers a shared MEF store, exported as "ICustomStore", that implements the abstract base
 * above. The container builds it from an imported root path, an optional directory-initialization
 * action and an optional access callback. Its overrides of name, path, migration and access
 * members pass their work to PermutedExecutionServices.ExecuteMethod. Initialize gets the product
 * directory from pyz, runs the optional action on it, then calls pzi. Uninitialize deletes that
 * directory only when pys finds no files in it, and calls pzn before the delete.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using Jalvavel.Agent.Core.Execution;

/// <summary>
/// With CreationPolicy.Shared, the container gives every importer of this export the same instance.
/// </summary>
[ExportMetadata("TypeId","4957cfdae5954cfc983891582a6f7126")]
[Export("ICustomStore",typeof(object))]
[PartCreationPolicy(CreationPolicy.Shared)]
[ExportMetadata("PermutationId","fensadex-4.0.2025.2")]
public sealed class SJ2025_fensadex : SF2025_fensadex, H2025_fensadex, i2025_fensadex, B2025_fensadex
{
    public readonly Action<DirectoryInfo> ahe;
    public readonly Action<string> ahf;
    [ImportingConstructor]
    public SJ2025_fensadex([Import("localLicenseStoreRootPath")] object rootPath, [Import("localFileStoreDirectoryInitializationAction",AllowDefault=true)] object directoryInitializationAction, [Import("localFileStoreCBAccess",AllowDefault=true)] object accessCallback):base((string)rootPath)
    {
        // Casting null to a delegate type succeeds, so a missing action stays null; a non-null
        // value of another type throws InvalidCastException.
        ahe =  (Action<DirectoryInfo>)directoryInitializationAction;
        // Gives the same result as a plain cast, because a null callback stays null either way.
        ahf =   (accessCallback != null?(Action<string>)accessCallback:null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override string ic()
    {
        return (string)PermutedExecutionServices.ExecuteMethod(this, "91ae68ba84c7400d80512b886a47f2e5", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[0], null, null);
    }

    public override string Name
    {[MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (string)PermutedExecutionServices.ExecuteMethod(this, "3ea1a756a712455b81c68bab7f6dfea8", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[0], null, null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override string GetLicensePath(y2025_fensadex productId)
    {
        return (string)PermutedExecutionServices.ExecuteMethod(this, "a396c527b722432b8ee52b611b691b9c", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override string GetWritableLicensePath(y2025_fensadex productId)
    {
        return (string)PermutedExecutionServices.ExecuteMethod(this, "c485e2adfbdc4639a8531ec8a758917f", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    internal override bool StoreIsLazyInitialized
    {[MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (bool)PermutedExecutionServices.ExecuteMethod(this, "f2daee2a93ee4dfd93e8bc02b951057e", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[0], null, null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override bool StoreNeedsMigration(y2025_fensadex productId)
    {
        return (bool)PermutedExecutionServices.ExecuteMethod(this, "b94865ba096e4f27be922c7459b1d25d", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override void MigrateStore(y2025_fensadex productId)
    {
        PermutedExecutionServices.ExecuteMethod(this, "aa964524259649a280336b3834cea406", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId}, null, null);
    }

    void H2025_fensadex.Initialize(y2025_fensadex productId)
    {
        var directory = pyz(productId);
        // The readonly field is copied to a local and called with ?., so a store built without an
        // init action skips this step.
        var initAction = ahe;
        initAction?.Invoke(directory);
        // pzi runs after the init action, so it sees the directory in whatever state the action
        // left it.
        pzi(productId);
    }

    bool H2025_fensadex.Uninitialize(y2025_fensadex productId)
    {
        var directory = pyz(productId);
        // A directory that does not exist counts as already uninitialized, and the method returns
        // true without calling pzn.
        if (directory.Exists)
        {
            // If pys yields any file, the method returns false and leaves both the directory and
            // the store untouched.
            if (pys(directory.FullName).Any())
            {
                return false;
            }
            pzn(productId);
            // Empty directory, we can delete and recreate it
            directory.Delete();
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    string B2025_fensadex.GetFolder(y2025_fensadex productId, string name)
    {
        return (string)PermutedExecutionServices.ExecuteMethod(this, "f8f1d248c3424c3a96fbf5d82f1f5044", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{ productId,  name}, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal override void InitializeAccess(string path)
    {
        PermutedExecutionServices.ExecuteMethod(this, "eb4a9645c71c41a6ac5fcc54a7cb3626", "C6309A1EF22B0D3E219A04434A4D2D7C", new object[]{  path}, null, null);
    }
}
