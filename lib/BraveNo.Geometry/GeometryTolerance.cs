namespace BraveNo.Geometry
{
    /// <summary>
    /// Default tolerances of the geometry helpers, in host units (feet, radians).
    /// </summary>
    internal static class GeometryTolerance
    {
        public const double Point = 1e-6;
        public const double Angle = 1e-6;
    }
}
