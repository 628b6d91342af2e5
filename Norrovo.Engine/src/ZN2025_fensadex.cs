using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public static class ZN2025_fensadex
{
  /// <summary>
  /// Same two-pass walk as the other store enumerators, but child stores are filtered to the
  /// requested type, so children of other types are dropped silently.
  /// </summary>
  public sealed class Zz2025_fensadex : IEnumerable<U2025_fensadex>
  {
    public f2025_fensadex vxs;
    public ReadOnlyCollection<Guid> vxu;

    public Zz2025_fensadex(int state)
    {
    }

    public IEnumerator<U2025_fensadex> GetEnumerator()
    {
      // Copied to an array so the two passes share one result from gvh.
      object[] sources = vxs.gvh(vxu).ToArray<object>();

      foreach (U2025_fensadex source in sources.OfType<U2025_fensadex>())
      {
        yield return source;
      }

      foreach (C2025_fensadex container in sources.OfType<C2025_fensadex>())
      {
        foreach (U2025_fensadex childStore in container.EnumerateChildStores().OfType<U2025_fensadex>())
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

  public sealed class ZT2025_fensadex : IEnumerable<h2025_fensadex>
  {
    public f2025_fensadex syx;
    public ReadOnlyCollection<Guid> syz;

    public ZT2025_fensadex(int state)
    {
    }

    public IEnumerator<h2025_fensadex> GetEnumerator()
    {
      // Copied to an array so the two passes share one result from gvh.
      object[] sources = syx.gvh(syz).ToArray<object>();

      foreach (h2025_fensadex source in sources.OfType<h2025_fensadex>())
      {
        yield return source;
      }

      foreach (C2025_fensadex container in sources.OfType<C2025_fensadex>())
      {
        foreach (h2025_fensadex childStore in container.EnumerateChildStores().OfType<h2025_fensadex>())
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
}
