/*
 * Holds vendor, name and version as internal compile-time string constants.
 */
namespace Jalvavel.Agent
{
    internal static class SpProduct
    {
        public const string Vendor = "PELRELIA";
        public const string Name = "TOOLS 4 BIM";
        public const string Version = "2021";
    }
}
