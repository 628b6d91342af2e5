// Stand-in for the host's API (Revit): members the element libraries (lib/BraveNo.ElementExtentions,
// 020 ElementUtils, 009, MyUnit) call that the host stand-in's bulk does not declare.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.ApplicationServices
{
    using Autodesk.Revit.DB;

    public partial class Application
    {
        /// <summary>The language of the host's user interface.</summary>
        public LanguageType Language { get; set; } = LanguageType.English_USA;
    }
}

namespace Autodesk.Revit.DB
{
    public enum LanguageType
    {
        English_USA = 0,
    }

    public partial class Element
    {
        /// <summary>The model group the element belongs to; InvalidElementId when none.</summary>
        public ElementId GroupId { get; set; } = ElementId.InvalidElementId;

        /// <summary>The assembly the element belongs to; InvalidElementId when none.</summary>
        public ElementId AssemblyInstanceId { get; set; } = ElementId.InvalidElementId;

        /// <summary>The materials named by the element's material parameters.</summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            return GetOrderedParameters()
                .Where(p => p.Definition.ParameterType == ParameterType.Material && p.AsElementId() != ElementId.InvalidElementId)
                .Select(p => p.AsElementId())
                .Distinct()
                .ToList();
        }
    }

    public partial class ViewSchedule
    {
        public ScheduleDefinition Definition { get; } = new ScheduleDefinition();
    }

    /// <summary>The fields of a schedule and the fields it sorts and groups by.</summary>
    public partial class ScheduleDefinition
    {
        private readonly List<ScheduleField> fields = new List<ScheduleField>();
        private readonly List<ScheduleSortGroupField> sortGroupFields = new List<ScheduleSortGroupField>();

        public ScheduleField AddField(SchedulableField schedulableField)
        {
            var field = new ScheduleField(new ScheduleFieldId(fields.Count), schedulableField.ParameterId);
            fields.Add(field);
            return field;
        }

        public ScheduleField GetField(ScheduleFieldId fieldId) => fields.FirstOrDefault(f => f.FieldId.IntegerValue == fieldId.IntegerValue);

        public void AddSortGroupField(ScheduleSortGroupField sortGroupField) { sortGroupFields.Add(sortGroupField); }

        public int GetSortGroupFieldCount() => sortGroupFields.Count;

        public ScheduleSortGroupField GetSortGroupField(int index) => sortGroupFields[index];
    }

    public partial class ScheduleFieldId
    {
        public ScheduleFieldId(int id) { IntegerValue = id; }

        public int IntegerValue { get; }
    }

    public partial class ScheduleField
    {
        internal ScheduleField(ScheduleFieldId fieldId, ElementId parameterId)
        {
            FieldId = fieldId;
            ParameterId = parameterId;
        }

        public ScheduleFieldId FieldId { get; }

        public ElementId ParameterId { get; }
    }

    public partial class ScheduleSortGroupField
    {
        public ScheduleSortGroupField(ScheduleFieldId fieldId, ScheduleSortOrder sortOrder) : this(sortOrder) { FieldId = fieldId; }

        public ScheduleFieldId FieldId { get; set; }
    }

    public partial class FormatOptions
    {
        public FormatOptions(DisplayUnitType displayUnits, double accuracy)
        {
            DisplayUnits = displayUnits;
            Accuracy = accuracy;
        }

        public DisplayUnitType DisplayUnits { get; set; }

        /// <summary>The rounding step in display units.</summary>
        public double Accuracy { get; set; }
    }

    public partial class Units
    {
        private readonly Dictionary<UnitType, FormatOptions> formatOptions = new Dictionary<UnitType, FormatOptions>();

        /// <summary>Metric projects show lengths in millimetres, imperial ones in decimal feet; angles in degrees.</summary>
        public FormatOptions GetFormatOptions(UnitType unitType)
        {
            if (formatOptions.TryGetValue(unitType, out FormatOptions options)) return options;
            if (UnitUtils.GetValidDisplayUnits(unitType).Contains(DisplayUnitType.DUT_MILLIMETERS))
                return UnitSystem == UnitSystem.Metric ? new FormatOptions(DisplayUnitType.DUT_MILLIMETERS, 1) : new FormatOptions(DisplayUnitType.DUT_DECIMAL_FEET, 0.01);
            if (unitType == UnitType.UT_Angle) return new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES, 0.01);
            return new FormatOptions(DisplayUnitType.DUT_GENERAL, 0.01);
        }

        public void SetFormatOptions(UnitType unitType, FormatOptions options) { formatOptions[unitType] = options; }
    }

    public static partial class UnitUtils
    {
        /// <summary>Display units per internal unit (feet, square and cubic feet, radians).</summary>
        private static readonly Dictionary<DisplayUnitType, double> factors = new Dictionary<DisplayUnitType, double>
        {
            [DisplayUnitType.DUT_METERS] = 0.3048,
            [DisplayUnitType.DUT_CENTIMETERS] = 30.48,
            [DisplayUnitType.DUT_MILLIMETERS] = 304.8,
            [DisplayUnitType.DUT_METERS_CENTIMETERS] = 0.3048,
            [DisplayUnitType.DUT_DECIMAL_FEET] = 1,
            [DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES] = 1,
            [DisplayUnitType.DUT_DECIMAL_INCHES] = 12,
            [DisplayUnitType.DUT_FRACTIONAL_INCHES] = 12,
            [DisplayUnitType.DUT_SQUARE_FEET] = 1,
            [DisplayUnitType.DUT_SQUARE_INCHES] = 144,
            [DisplayUnitType.DUT_SQUARE_METERS] = 0.09290304,
            [DisplayUnitType.DUT_SQUARE_CENTIMETERS] = 929.0304,
            [DisplayUnitType.DUT_SQUARE_MILLIMETERS] = 92903.04,
            [DisplayUnitType.DUT_CUBIC_FEET] = 1,
            [DisplayUnitType.DUT_CUBIC_METERS] = 0.028316846592,
            [DisplayUnitType.DUT_LITERS] = 28.316846592,
            [DisplayUnitType.DUT_DECIMAL_DEGREES] = 180 / Math.PI,
            [DisplayUnitType.DUT_GENERAL] = 1,
            [DisplayUnitType.DUT_FIXED] = 1,
            [DisplayUnitType.DUT_PERCENTAGE] = 100,
        };

        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit) => value * Factor(displayUnit);

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit) => value / Factor(displayUnit);

        private static double Factor(DisplayUnitType displayUnit) =>
            factors.TryGetValue(displayUnit, out double factor) ? factor
                : throw new ArgumentException("The stand-in cannot convert " + displayUnit + ".");
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public partial class Space
    {
        /// <summary>True when the point lies in the space's bounding box.</summary>
        public bool IsPointInSpace(XYZ point)
        {
            BoundingBoxXYZ box = get_BoundingBox(null);
            return box != null
                && point.X >= box.Min.X && point.X <= box.Max.X
                && point.Y >= box.Min.Y && point.Y <= box.Max.Y
                && point.Z >= box.Min.Z && point.Z <= box.Max.Z;
        }
    }
}
