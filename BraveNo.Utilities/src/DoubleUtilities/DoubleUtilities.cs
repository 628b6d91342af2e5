using System;

namespace BraveNo.Utilities
{
    public static class DoubleUtilities
    {
        /// <summary>
        /// Tolerance of the comparisons, in the host's internal units (feet).
        /// </summary>
        public const double Tolerance = 1e-6;

        public static bool IsDoublesEqual(this double a, double b, double tolerance = Tolerance)
        {
            return Math.Abs(a - b) <= tolerance;
        }

        public static bool IsMoreOrEqual(double a, double b, double tolerance = Tolerance)
        {
            return a > b || IsDoublesEqual(a, b, tolerance);
        }
    }
}
