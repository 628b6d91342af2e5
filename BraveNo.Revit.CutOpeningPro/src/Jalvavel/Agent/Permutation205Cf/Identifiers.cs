/*
 * Holds a single string constant that is visible only inside this assembly.
 */
namespace Jalvavel.Agent.Permutation205Cf
{
    internal static class Identifiers
    {
        public const string ShortCode = "fensadex";
    }
}
