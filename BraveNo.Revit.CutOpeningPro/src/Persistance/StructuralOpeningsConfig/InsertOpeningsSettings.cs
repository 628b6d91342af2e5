/*
 * Holds insertion options for structural openings: whether to insert into all elements found, and
 * a maximum architectural-to-structural distance, for which the default factory supplies a value
 * in feet.
 */
namespace BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig
{
    public class InsertOpeningsSettings
    {
        #region Properties

        private bool _insertToAllFound;
        public bool InsertToAllFound
        {
            get { return _insertToAllFound; }
            set { _insertToAllFound = value; }
        }

        private double _maximumDistanceBetweenArchAndStruct;
        public double MaximumDistanceBetweenArchAndStruct
        {
            get { return _maximumDistanceBetweenArchAndStruct; }
            set { _maximumDistanceBetweenArchAndStruct = value; }
        }

        #endregion // Properties
    }
}
