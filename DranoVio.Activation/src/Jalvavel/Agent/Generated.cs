namespace Jalvavel.Agent
{
    using System;
    using System.Security.Cryptography;

    /// <summary>
    /// Defines the <see cref="SpProduct" />
    /// </summary>
    internal static class SpProduct
    {
        #region Headers
        /// <summary>
        /// These are consts, so every assembly that reads them embeds the values at build time;
        /// changing one means rebuilding those callers too.
        /// </summary>
        public const string Vendor = "PELRELIA";
        public const string Name = "TOOLS 4 BIM";
	    /// <summary>
	    /// Kept as a string, so comparisons are textual rather than numeric.
	    /// </summary>
	    public const string Version = "2021";
        #endregion Headers
    }
}

namespace Jalvavel.Agent.Permutation205Cf
{
    /// <summary>
    /// Defines the <see cref="Identifiers" />
    /// </summary>
    internal static class Identifiers
    {
        /// <summary>
        /// Defines the ShortCode
        /// </summary>
        public const string ShortCode = "fensadex";
    }
}
