/*
 * Holds one row of a ranged settings table: a From–To interval with an opening shape, an
 * insulation value, a full-interference flag and a depth offset. Editable values are set through
 * BindableBase.SetProperty, while the UI-only flags carry XmlIgnore and stay out of the XML
 * written under the "Interference" element name. The class implements IRangeCollectionItem so
 * shared range code can handle its rows.
 */
using BraveNo.CollectionExtensions.RangedCollection;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Utilities;
using System.Xml.Serialization;
using System.Linq;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    [XmlType("Interference")]
    public class InterferenceVM : BindableBase, IRangeCollectionItem
    {
        private bool _showNotificationCircle;
        private bool _isSelectedEdited;
        private double _from;
        /// <summary>
        /// Default upper bound for a row built without an explicit range, while From starts at 0.
        /// </summary>
        private double _to = 0.328083989501312;
        private OpeningShape _shape = OpeningShape.Rectangle;
        private double _insulation;
        private bool _fullInterference = true;
        private double _depthOffset;

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        [XmlIgnore]
        public bool IsSelected { get; set; }

        /// <summary>
        /// The setter writes the field directly, so unlike the other properties it goes through no
        /// SetProperty call.
        /// </summary>
        [XmlIgnore]
        public bool IsSelectedCellEdited
        {
            get => _isSelectedEdited;
            set => _isSelectedEdited = value;
        }

        ///<summary>
        ///Интервал от Мин
        ///</summary>
        public double From { get => _from; set => SetProperty(ref _from, value); }

        ///<summary>
        ///Интервал до Макс
        ///</summary>
        public double To { get => _to; set => SetProperty(ref _to, value); }

        ///<summary>
        ///Форма
        ///</summary>
        public OpeningShape Shape { get => _shape; set => SetProperty(ref _shape, value); }

        public double Insulation { get => _insulation; set => SetProperty(ref _insulation, value); }
        public bool FullInterference { get => _fullInterference; set => SetProperty(ref _fullInterference, value); }

        public double DepthOffset
        {
            get => _depthOffset;
            set => SetProperty(ref _depthOffset, value);
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to create rows before it fills their
        /// public properties.
        /// </summary>
        public InterferenceVM()
        {
        }

        public InterferenceVM(OpeningShape shape)
        {
            _shape = shape;
        }

        /// <summary>
        /// Fields are assigned directly, so SetProperty is not called during construction.
        /// DepthOffset is not a parameter here and stays 0.
        /// </summary>
        public InterferenceVM(double from, double to, OpeningShape shape, double insulation, bool fullInterference)
        {
            _from = from;
            _to = to;
            _shape = shape;
            _insulation = insulation;
            _fullInterference = fullInterference;
        }
    }
}
