using System;
using System.Collections.Generic;
using Ac.Products;

namespace BraveNo.Revit.Extentions.Nlm
{
    /// <summary>
    /// The network-licence timer: a borrowed network licence is kept while its package is in use.
    /// </summary>
    public static class Nl
    {
        private static readonly Dictionary<string, DateTime> LastUse = new Dictionary<string, DateTime>();

        /// <summary>
        /// Marks the package as used now.
        /// </summary>
        public static void ResetTimer(Package package)
        {
            lock (LastUse)
            {
                LastUse[package.Definition.Id] = DateTime.Now;
            }
        }
    }
}
