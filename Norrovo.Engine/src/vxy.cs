using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Threading;

using Jalvavel.Agent.Core.Execution;
using Jalvavel.Agent.Storage;
using Jalvavel.Agent.Storage.Internal;
using Jalvavel.Agent.Internal.CoreServices;

[Export("ICoreStorageServices", typeof(object))]
[ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
public sealed class vxy : ICoreStorageServices
{
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  IEnumerable<IStore> ICoreStorageServices.All(ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{storeTypeIds, productId};
    return (IEnumerable<IStore>)PermutedExecutionServices.ExecuteMethod(this, "b8caff49e7c4496e81245af746283656", "fensadex", __permute__Args, null, null);
  }

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  IEnumerable<IInternalConfigurationStore> ICoreStorageServices.ConfigurationStores(ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{storeTypeIds, productId};
    return (IEnumerable<IInternalConfigurationStore>)PermutedExecutionServices.ExecuteMethod(this, "1fafdcc1b8fe40a787292d783ef511b3", "fensadex", __permute__Args, null, null);
  }

  public bool opx;
  public f2025_fensadex opy;
  /// <summary>
  /// Starts with a no-op handler, so the field is never null and raising it needs no null check.
  /// </summary>
  public EventHandler opz = (Zo2025_fensadex.qrl ?? (Zo2025_fensadex.qrl = Zo2025_fensadex.qrk.IgnoreEvent));

  [ImportingConstructor]
  public vxy(
      [ImportMany("ICustomStore")] IEnumerable<Lazy<object, Dictionary<string, object>>>
        customStores,
      [Import("disableOldLicenseRemovalOnUpgrade", AllowDefault = true)] object disableOldLicenseRemovalOnUpgrade)
  {
    // A missing import arrives as null and is treated as false.
    Construct(customStores, (bool) (disableOldLicenseRemovalOnUpgrade ?? (object)false));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void Construct(IEnumerable<Lazy<object, Dictionary<string, object>>>
    customStores, bool disableOldLicenseRemovalOnUpgrade)
  {
    object[] __permute__Args = new object[]{customStores, disableOldLicenseRemovalOnUpgrade};
    PermutedExecutionServices.ExecuteMethod(this, "32ce96ea58024456965608e9953fd997",
        "fensadex", __permute__Args, null, null);
  }

  private event System.EventHandler licenseInstalled
  {
    add
    {
      System.EventHandler original;
      System.EventHandler current = opz;
      // Lock-free add: retries until no other thread changed the handler list between the read and
      // the swap.
      do
      {
        original = current;
        System.EventHandler combined = (System.EventHandler)System.Delegate.Combine(original, value);
        current = System.Threading.Interlocked.CompareExchange(ref opz, combined, original);
      }
      while ((object)current != (object)original);
    }
    remove
    {
      System.EventHandler original;
      System.EventHandler current = opz;
      // Same lock-free retry as add, so a concurrent add or remove is never lost.
      do
      {
        original = current;
        System.EventHandler result = (System.EventHandler)System.Delegate
            .Remove(original, value);
        current = System.Threading.Interlocked.CompareExchange<System.EventHandler>
            (ref opz, result, original);
      }
      while ((object)current != (object)original);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void ICoreStorageServices.Delete(string activationKey,
    ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{activationKey, storeTypeIds, productId};
    PermutedExecutionServices.ExecuteMethod(this, "9fbae7c1b757435f90e09f942b624bc5",
        "fensadex", __permute__Args, null, null);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void ICoreStorageServices.AddLicenseBlob(byte[] blob,
      ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{blob, storeTypeIds, productId};
    PermutedExecutionServices.ExecuteMethod(this, "b232d20a2499422da4e74cc587109bc5",
        "fensadex", __permute__Args, null, null);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ProcessLicense(cB2025_fensadex license, y2025_fensadex productInfo)
  {
    object[] __permute__Args = new object[]{license, productInfo};
    PermutedExecutionServices.ExecuteMethod(this, "4c1cd0c36cc5408ba256d267a26578e8",
        "fensadex", __permute__Args, null, null);
  }

  event EventHandler ICoreStorageServices.LicenseInstalled
  {
    add
    {
      licenseInstalled += value;
    }
    remove
    {
      licenseInstalled -= value;
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void ICoreStorageServices.VerifyInitialized(
    ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{storeTypeIds, productId};
    PermutedExecutionServices.ExecuteMethod(this, "db7ec010b90441e6b40a2ef340062f16",
        "fensadex", __permute__Args, null, null);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void ICoreStorageServices.Initialize(
    ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{storeTypeIds, productId};
    PermutedExecutionServices.ExecuteMethod(this, "e198490d7f4e4c44a34c7b80a0bf66cb",
        "fensadex", __permute__Args, null, null);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  void ICoreStorageServices.Uninitialize(
    ReadOnlyCollection<System.Guid> storeTypeIds, Tuple<string, string, string> productId)
  {
    object[] __permute__Args = new object[]{storeTypeIds, productId};
    PermutedExecutionServices.ExecuteMethod(this, "ea89184538c14f7fbde7196cab6b3156",
        "fensadex", __permute__Args, null, null);
  }

  [Serializable]
  public sealed class Zo2025_fensadex
  {
    public static EventHandler qrl;
    public static Func<x2025_fensadex, bool> qrm;
    /// <summary>
    /// Shared singleton that holds the default no-op handler and the store predicate.
    /// </summary>
    public static readonly vxy.Zo2025_fensadex qrk = new vxy.Zo2025_fensadex();

    internal void IgnoreEvent(object sender, EventArgs e)
    {
    }

    public bool fjh(x2025_fensadex store)
    {
      // Accepts only stores of type B2025_fensadex, the type adk casts to.
      return store is B2025_fensadex;
    }
  }

  public sealed class ZE2025_fensadex
  {
    public Lazy<co2025_fensadex> mnl;
    public Func<co2025_fensadex> mnm;

    public IStore itc(x2025_fensadex store)
    {
      // The delegate is created once and reused, and the lazy value is read only when the store
      // asks for it.
      return Zk2025_fensadex.adj(store, mnm ?? (mnm = GetLazyValue));
    }

    internal co2025_fensadex GetLazyValue()
    {
      return mnl.Value;
    }
  }

  public sealed class ZY2025_fensadex
  {
    public Lazy<y2025_fensadex> cgk;

    public IInternalConfigurationStore ook(x2025_fensadex store)
    {
      // Reading cgk.Value here builds the product info on first use.
      return Zk2025_fensadex.adk(store, cgk.Value);
    }
  }

  public sealed class Zt2025_fensadex
  {
    public vxy nwc;
    public y2025_fensadex nwd;

    public void jrb(cB2025_fensadex license)
    {
      nwc.ProcessLicense(license, nwd);
    }
  }
}
