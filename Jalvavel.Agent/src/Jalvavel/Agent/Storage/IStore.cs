using System.Collections.Generic;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Storage
{
    /// <summary>
    /// A storage location with a short name and metadata.
    /// </summary>
    public interface IStore : IHideObjectMembers
    {
        /// <summary>
        /// A short code that generally identifies the storage location in a descriptive and unambiguous short manner.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// A collection of varying metadata.
        /// For cloud storage this will contain the parameters to create a new instance, such as the 'connection string' and a 'container name'
        /// </summary>
        IDictionary<string, string> Metadata { get; }
    }
}
