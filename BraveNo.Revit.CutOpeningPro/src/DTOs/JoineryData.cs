/*
 * Holds three joinery settings as public fields: insulation thickness, intersection offset
 * tolerance and the auto-join flag. The parameterless constructor leaves them at 0, 0 and false.
 */
namespace BraveNo.Revit.CutOpeningPro.DTOs
{
    public class JoineryData
    {
        public bool AutoJoin;
        public double InsulationThicknessByConfig;
        public double IntersectionOffsetTollerance;

        public JoineryData()
        {
        }

        public JoineryData(double insulationThicknessByConfiguration, double intersectionOffsetTollerance, bool autoJoin)
        {
            InsulationThicknessByConfig = insulationThicknessByConfiguration;
            IntersectionOffsetTollerance = intersectionOffsetTollerance;
            AutoJoin = autoJoin;
        }
    }
}
