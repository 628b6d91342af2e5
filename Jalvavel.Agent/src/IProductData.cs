using System;
using System.Collections.ObjectModel;

/// <summary>
/// Internal use only.
/// </summary>
internal interface IProductData
{
    ReadOnlyCollection<Guid> ProductIds { get; }

    /// <summary>
    /// Metadata is a list of name and value pairs.
    /// </summary>
    ReadOnlyCollection<Tuple<string, object>> Metadata { get; }
}
