namespace BraveNo.Utilities.Extensions
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// DoubleUtilities.IsDoublesEqual as an extension.
        /// </summary>
        public static bool IsDoubleEqual(this double a, double b)
        {
            return DoubleUtilities.IsDoublesEqual(a, b);
        }
    }
}
