/*
 * Holds one configurable offset entry for MEP openings: its shape, sizing basis, insulation,
 * From/To bounds and cut offsets, exposed as bindable properties. Most setters go through
 * SetProperty from BindableBase. The three XmlIgnore flags hold UI-only state and are left out of
 * XML serialization. The constant-size getters fall back to To when unset, and ToString shows the
 * bounds in millimetres.
 */
using System.Linq;
using System.Xml.Serialization;
using BraveNo.CollectionExtensions.RangedCollection;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    /// <summary>
    /// XmlSerializer reads and writes this type under the element name Offset, so changing that
    /// name stops it reading XML written with the old one.
    /// </summary>
    [XmlType("Offset")]
    public class OffsetsVM : BindableBase, IRangeCollectionItem
    {
        /// <summary>
        /// Defaults for instances built with the parameterless constructor, which XmlSerializer
        /// uses before it fills in the stored values.
        /// </summary>
        private OpeningShape _shape = OpeningShape.Rectangle;
        private OpeningSizeBy _openingSizeBy = OpeningSizeBy.Outer;

        private bool _showNotificationCircle;
        private bool _isSelected;
        private bool _isSelectedEdited;
        private double _insulation;

        private double _from;
        private double _to;
        private double _additionalBottomCutOffset;
        private double _additionalTopCutOffset;
        private double _cutOffset;

        private double _openingDiameterConst;
        private double _openingWidthConst;
        private double _openingHeightConst;

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            // Assigns the field directly instead of calling SetProperty, so unlike most setters it
            // bypasses the BindableBase change path; the IsSelectedCellEdited setter does the
            // same.
            set => _showNotificationCircle = value;
        }
        [XmlIgnore]
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
        [XmlIgnore]
        public bool IsSelectedCellEdited
        {
            get => _isSelectedEdited;
            set => _isSelectedEdited = value;
        }

        public OpeningShape Shape
        {
            get => _shape;
            set => SetProperty(ref _shape, value);
        }

        public OpeningSizeBy OpeningSizeBy
        {
            get => _openingSizeBy;
            set => SetProperty(ref _openingSizeBy, value);
        }

        public double Insulation
        {
            get => _insulation;
            set => SetProperty(ref _insulation, value);
        }

        public double From
        {
            get => _from;
            set => SetProperty(ref _from, value);
        }


        public double To
        {
            get => _to;
            set => SetProperty(ref _to, value);
        }
        public double AdditionalBottomCutOffset
        {
            get => _additionalBottomCutOffset;
            set => SetProperty(ref _additionalBottomCutOffset, value);
        }
        public double AdditionalTopCutOffset
        {
            get => _additionalTopCutOffset;
            set => SetProperty(ref _additionalTopCutOffset, value);
        }
        public double CutOffset
        {
            get => _cutOffset;
            set => SetProperty(ref _cutOffset, value);
        }

        public double OpeningDiameterConst
        {
            get
            {
                // A zero value, as judged by IsDoublesEqual, counts as unset, so the getter copies
                // the current To into the field and returns it. For example, with To = 0.5 the
                // first read returns 0.5 and keeps it, and a later change of To to 0.7 leaves this
                // at 0.5. The fallback write skips SetProperty.
                if (_openingDiameterConst.IsDoublesEqual(0))
                    _openingDiameterConst = _to;
                return _openingDiameterConst;
            }
            set => SetProperty(ref _openingDiameterConst, value);
        }
        public double OpeningWidthConst
        {
            get
            {
                // Same fallback to To as the diameter getter; setting this to 0 makes the next
                // read take To again.
                if (_openingWidthConst.IsDoublesEqual(0))
                    _openingWidthConst = _to;
                return _openingWidthConst;
            }
            set => SetProperty(ref _openingWidthConst, value);
        }
        public double OpeningHeightConst
        {
            get
            {
                if (_openingHeightConst.IsDoublesEqual(0))
                    _openingHeightConst = _to;
                return _openingHeightConst;
            }
            set => SetProperty(ref _openingHeightConst, value);
        }

        /// <summary>
        /// Parameterless constructor that XmlSerializer requires.
        /// </summary>
        public OffsetsVM() { }
        public OffsetsVM(OpeningShape shape)
        {
            _shape = shape;
        }
        /// <summary>
        /// Fields are assigned directly rather than through the properties, so building an instance
        /// never calls SetProperty. The parameter order puts cutOffset before bottom and top.
        /// </summary>
        public OffsetsVM(OpeningShape shape, double from, double to, double cutOffset, double bottom, double top)
            : this(shape)
        {
            _from = from;
            _to = to;
            _additionalBottomCutOffset = bottom;
            _additionalTopCutOffset = top;
            _cutOffset = cutOffset;
        }

        public override string ToString()
        {
            // Converts the bounds from feet, Revit's internal length unit, to millimetres; for
            // example, From = 1.0 prints as 304.8.
            return $"From - {From * 304.8}, To - {To * 304.8}";
        }
    }
}
