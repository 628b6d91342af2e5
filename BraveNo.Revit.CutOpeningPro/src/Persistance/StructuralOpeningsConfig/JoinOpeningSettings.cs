/*
 * Holds join options for structural openings. Door and window openings may be joined by default.
 * Automatic joining starts off and the automatic join distance starts at 0; DefaultSettingsFactory
 * leaves these type defaults unchanged.
 */
namespace BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig
{
    public class JoinOpeningSettings
    {
        #region Properties

        private bool _allowJoinDoorAndWindowOpenings = true;
        public bool AllowJoinBetweenDoorAndWindowOpenings
        {
            get { return _allowJoinDoorAndWindowOpenings; }
            set { _allowJoinDoorAndWindowOpenings = value; }
        }
        private bool _autoJoinStructuralOpenings;
        public bool AutoJoinStructuralOpenings
        {
            get { return _autoJoinStructuralOpenings; }
            set { _autoJoinStructuralOpenings = value; }
        }

        private double _autoJoinDistance;
        public double AutoJoinDistance     
        {                                            
            get { return _autoJoinDistance;}        
            set { _autoJoinDistance = value;}       
        }                                          

        #endregion // Properties
    }
}
