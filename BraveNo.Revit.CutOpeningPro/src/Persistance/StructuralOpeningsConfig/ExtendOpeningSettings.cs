/*
 * Holds one flag for whether openings are extended to the base of structural walls; it defaults to
 * false.
 */
namespace BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig
{
    public class ExtendOpeningSettings
    {
        #region Properties

        private bool _extendOpeningToStructuralWallsBase;
        public bool ExtendOpeningToStructuralWallsBase
        {
            get { return _extendOpeningToStructuralWallsBase; }
            set { _extendOpeningToStructuralWallsBase = value; }
        }

        #endregion // Properties
    }
}
