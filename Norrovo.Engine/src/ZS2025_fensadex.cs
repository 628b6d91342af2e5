using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Jalvavel.Agent.Storage;

public static partial class ZS2025_fensadex
{
  /// <summary>
  /// Yields matching stores first, then the child stores of every container, so a container's
  /// children come after all top-level stores.
  /// </summary>
  public sealed class ZM2025_fensadex : IEnumerable<x2025_fensadex>
  {
    public f2025_fensadex ngm;
    public ReadOnlyCollection<Guid> ngo;

    public ZM2025_fensadex(int state)
    {
    }

    public IEnumerator<x2025_fensadex> GetEnumerator()
    {
      // Materialised once so both passes see the same set without calling gvh twice.
      object[] sources = ngm.gvh(ngo).ToArray<object>();

      // Return the source objects themselves.
      foreach (x2025_fensadex source in sources.OfType<x2025_fensadex>())
      {
        yield return source;
      }

      // Expand the child stores of each container.
      foreach (C2025_fensadex container in sources.OfType<C2025_fensadex>())
      {
        // Children are yielded without a type filter because this enumerator's element type is
        // already the child type.
        foreach (x2025_fensadex childStore in container.EnumerateChildStores())
        {
          yield return childStore;
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  public sealed class Zn2025_fensadex
  {
    public y2025_fensadex umf;
    public bool umg;

    /// <summary>
    /// Pairs a store with its lazily built sequence so the caller can tell which store each result
    /// came from.
    /// </summary>
    public System.Tuple<x2025_fensadex, System.Collections.Generic.IEnumerable<ZI2025_fensadex>> lyu(x2025_fensadex store)
    {
      return System.Tuple.Create(store, ZS2025_fensadex.oty(store, umf, umg));
    }
  }

  public sealed class Zq2025_fensadex
  {
    public y2025_fensadex snj;

    /// <summary>
    /// Attaches the vendor, product and version to the failure so the caller knows which product's
    /// storage could not be read.
    /// </summary>
    public System.Exception vbq(System.Exception exception)
    {
      return new ReadingStorageInaccessibleException(
          System.Tuple.Create(snj.Vendor, snj.Product, snj.Version), exception);
    }
  }
}
