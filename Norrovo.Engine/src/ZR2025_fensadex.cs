using System;
using System.Collections.Generic;

using Jalvavel.Agent.Storage;
using Jalvavel.Agent.Storage.Internal;

internal class ZR2025_fensadex : IInternalConfigurationStore
{
  private readonly B2025_fensadex store;
  private readonly y2025_fensadex productInfo;
  public ZR2025_fensadex(B2025_fensadex store, y2025_fensadex productInfo)
  {
    this.productInfo = productInfo;
    this.store = store;
  }

  string IInternalConfigurationStore.GetFolder(string name)
  {
    // Runs before the folder lookup, so any check or setup in khf happens first on every request.
    ZZ2025_fensadex.khf((a2025_fensadex)(object)store, productInfo);
    return store.GetFolder(productInfo, name);
  }
}

public static class Zk2025_fensadex
{
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  public static IStore adj(x2025_fensadex store, System.Func<co2025_fensadex> openStore)
  {
    return (IStore)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "07a983b54fb84dcfb0c4182055f9143d", "fensadex", new object[] { store, openStore }, null, null);
  }

  public static IInternalConfigurationStore
      adk(this x2025_fensadex store, y2025_fensadex productInfo)
  {
    // The cast throws InvalidCastException if the store is not a B2025_fensadex.
    return new ZR2025_fensadex((B2025_fensadex)store, productInfo);
  }

  public sealed class Zm2025_fensadex
  {
    public K2025_fensadex hhn;
    public System.Func<co2025_fensadex> hho;
    public IDictionary<string, string> pkh()
    {
      return ZD2025_fensadex.qee(hhn, hho);
    }
  }

  [System.Serializable]
  public sealed class ZQ2025_fensadex
  {
    /// <summary>
    /// Cached delegate so the empty-dictionary factory is allocated only once.
    /// </summary>
    public static System.Func<System.Collections.Generic.IDictionary<string, string>>
        bb;
    public static readonly Zk2025_fensadex.ZQ2025_fensadex
        ba = new Zk2025_fensadex.ZQ2025_fensadex();
    public ZQ2025_fensadex() {}
    public System.Collections.Generic.IDictionary<string, string> qiv()
    {
      // A new dictionary on every call, so callers never share or change each other's metadata.
      return new System.Collections.Generic.Dictionary<string, string>();
    }
  }
}
