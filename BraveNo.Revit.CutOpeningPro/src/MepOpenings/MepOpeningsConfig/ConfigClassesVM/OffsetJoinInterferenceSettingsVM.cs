/*
 * Groups the default cut opening offsets, the join opening rules and the interference checks into
 * one bindable settings object. Each is held as its own collection and written to XML under the
 * element name given on its property.
 */
using BraveNo.Revit.WPFStyles.Base;
using System.Xml.Serialization;



namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    public class OffsetJoinInterferenceSettingsVM : BindableBase
    {
        private bool _showNotificationCircle;
        private OffsetsCollectionVM _offsets = new OffsetsCollectionVM();
        private JoinOpeningsCollectionVM _joinOpenings = new JoinOpeningsCollectionVM();

        private InterferenceCheckCollection _interference = new InterferenceCheckCollection();

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        [XmlElement("DefaultCutOpeningOffsets")]
        public OffsetsCollectionVM Offsets
        {
            get


            {
                // Recreates an empty collection when the field is null, so callers never receive
                // null from Offsets. JoinOpenings and Interference have no such check and return
                // whatever was last assigned.
                if(_offsets== null) {_offsets =new OffsetsCollectionVM(); }

               
                return _offsets;

            }
            set => SetProperty(ref _offsets, value);
        }


        [XmlElement("JoinOpenings")]
        public JoinOpeningsCollectionVM JoinOpenings
        {
            get => _joinOpenings;
            set => SetProperty(ref _joinOpenings, value);
        }

        [XmlElement("InterferenceCheck")]
        public InterferenceCheckCollection Interference
        {
            get => _interference;
            set => SetProperty(ref _interference, value);
        }

    }
}
