/*
 * Holds fixed product identity constants for vendor, name and version, and a second namespace
 * holds a single short-code identifier constant.
 */
namespace Jalvavel.Agent
{
    internal static class SpProduct
    {
        public const string Vendor = "Example Vendor";
        public const string Name = "TOOLS 4 BIM";
        public const string Version = "2021";
    }
}

namespace Jalvavel.Agent.Permutation205Cf
{
    internal static class Identifiers
    {
        public const string ShortCode = "YOUR_PERMUTATION_SHORTCODE";
    }
}
