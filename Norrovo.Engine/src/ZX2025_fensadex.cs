using System;
using System.Collections.Generic;

using Jalvavel.Agent.Storage;
using Jalvavel.Agent.Internal;

public class ZX2025_fensadex : IStore, IHideObjectMembers
{
  private readonly string name;
  private readonly Lazy<IDictionary<string, string>> metadata;

  public ZX2025_fensadex(string name, Func<IDictionary<string, string>> metadataFactory)
  {
    this.name = name;
    // The metadata is built only on first access, and that result is returned from then on.
    metadata = pM2025_fensadex.vpp(metadataFactory);
  }

  /// <inheritdoc />
  string IStore.Name
  {
    get
    {
      return name;
    }
  }

  /// <inheritdoc />
  IDictionary<string, string> IStore.Metadata
  {
    get
    {
      return metadata.Value;
    }
  }

  /// <summary>
  /// Hides GetType from the public surface but still returns the runtime type.
  /// </summary>
  Type IHideObjectMembers.GetType()
  {
    return GetType();
  }
}
