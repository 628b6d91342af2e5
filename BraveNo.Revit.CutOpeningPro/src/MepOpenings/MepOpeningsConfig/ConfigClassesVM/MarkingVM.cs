/*
 * Holds one marking rule for the openings settings: a shape, a minimum width and height, and the
 * mark text. The values are bound through SetProperty and saved to XML under the type name
 * Marking.
 */
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.CutOpeningPro.Enums;

using System.Xml.Serialization;



namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    [XmlType("Marking")]
    public class MarkingVM : BindableBase
    {
        private OpeningShape _shape = OpeningShape.Rectangle;
        private double _minWidth;
        private double _minHeight;
        private string _mark;



        /// <summary>
        /// Selection state for the grid only; XmlIgnore keeps it out of the file, and it does not
        /// go through SetProperty.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected { get; set; }

        public OpeningShape Shape
        {
            get => _shape;
            set => SetProperty(ref _shape, value);
        }

        public double MinWidth
        {
            get => _minWidth;
            set => SetProperty(ref _minWidth, value);
        }

        public double MinHeight
        {
            get => _minHeight;
            set => SetProperty(ref _minHeight, value);
        }

        public string Mark
        {
            get => _mark;
            set => SetProperty(ref _mark, value);
        }

        public MarkingVM() { }

        /// <summary>
        /// Assigns the fields directly, so no SetProperty call is made.
        /// </summary>
        public MarkingVM(OpeningShape shape, double minWidth, double minHeight, string mark)
        {
            this._shape = shape;
            this._minWidth = minWidth;
            this._minHeight = minHeight;
            this._mark = mark;
        }
    }
}
