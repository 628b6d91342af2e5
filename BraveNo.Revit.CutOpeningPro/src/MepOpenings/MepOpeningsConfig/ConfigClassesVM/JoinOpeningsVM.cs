/*
 * Holds one join-opening rule row for a bindable settings grid and for XML settings files: a
 * From–To range, an opening shape, insulation, an auto-join flag and an intersection offset in
 * feet. The range-collection interface lets the class sit in a ranged collection. Only the
 * properties without XmlIgnore are persisted, so selection and notification state stays out of the
 * file. Values set through properties go through SetProperty, while the constructors write the
 * fields directly.
 */
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.WPFStyles.Base;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;




namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    [XmlType("JoinOpening")]
    public class JoinOpeningsVM : BindableBase, BraveNo.CollectionExtensions.RangedCollection.IRangeCollectionItem
    {
        private bool _showNotificationCircle;
        private bool _isSelectedEdited;
        private double _from;
        /// <summary>
        /// These field initializers are the defaults that XmlSerializer keeps when an element is
        /// missing, because it builds the object with the parameterless constructor before reading
        /// the elements.
        /// </summary>
        private double _to = 0.328083989501312;
        private OpeningShape _shape = OpeningShape.Rectangle;
        private double _insulation;
        private bool _autoJoin;
        private double _intersectionOffsetFeet = 0.0984251968503937;
        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        [XmlIgnore]
        public bool IsSelected { get; set; }

        [XmlIgnore]
        public bool IsSelectedCellEdited { get => _isSelectedEdited;  set=> _isSelectedEdited= value; }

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

        public OpeningShape Shape
        {
            get => _shape;
            set => SetProperty(ref _shape, value);
        }

        public double Insulation
        {
            get => _insulation;
            set => SetProperty(ref _insulation, value);
        }

        public bool AutoJoin
        {
            get => _autoJoin;
            set => SetProperty(ref _autoJoin, value);
        }

        public double IntersectionOffsetFeet
        {
            get => _intersectionOffsetFeet;
            set => SetProperty(ref _intersectionOffsetFeet, value);
        }

       
        public JoinOpeningsVM () { }

        public JoinOpeningsVM ( OpeningShape shape ) { this._shape = shape; }

        /// <summary>
        /// Writes the fields directly, so no SetProperty call is made for the initial values.
        /// </summary>
        public JoinOpeningsVM (double from, double to, OpeningShape shape, double insulation, bool autoJoin, double intersectionOffsetFeet)
        {
            _from = from;
            _to = to;
            _shape = shape;
            _insulation = insulation;
            _autoJoin = autoJoin;
            _intersectionOffsetFeet = intersectionOffsetFeet;
        }
    }
}
