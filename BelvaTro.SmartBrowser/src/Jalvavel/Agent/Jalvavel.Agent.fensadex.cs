namespace Jalvavel.Agent
{
    /// <summary>
    /// Product identity constants read by the Sp.Agent licensing library.
    /// </summary>
    internal static class SpProduct
    {
        /// <summary>
        /// Vendor name
        /// </summary>
        public const string Vendor = "Example Vendor";

        /// <summary>
        /// Product name
        /// </summary>
        public const string Name = "TOOLS 4 BIM";

        /// <summary>
        /// Product version
        /// </summary>
        public const string Version = "2021";
    }
}

namespace Jalvavel.Agent.Permutation205Cf
{
    /// <summary>
    /// Short code that ties this file to its Sp.Agent permutation; it must match the namespace
    /// suffix.
    /// </summary>
    internal static class Identifiers
    {
        /// <summary>
        /// Identifier short code
        /// </summary>
        public const string ShortCode = "fensadex";
    }
}
