// Stand-in for the host's API (Revit): unit utilities, labels and image export.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class LabelUtils
    {
        /// <summary>An enum member's name as words: PG_IDENTITY_DATA gives "Identity Data".</summary>
        private static string Words(Enum value, string prefix)
        {
            string name = value.ToString();
            if (name.StartsWith(prefix)) name = name.Substring(prefix.Length);
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name.Replace('_', ' ').ToLowerInvariant());
        }

        public static string GetLabelFor(BuiltInParameterGroup parameterGroup) =>
            parameterGroup == BuiltInParameterGroup.INVALID ? "Other" : Words(parameterGroup, "PG_");

        public static string GetLabelFor(BuiltInParameter parameterId) => Words(parameterId, "");

        public static string GetLabelFor(DisplayUnitType displayUnitType) => Words(displayUnitType, "DUT_");

        public static string GetLabelFor(UnitType unitType) => Words(unitType, "UT_");

        public static string GetLabelFor(ParameterType parameterType) => parameterType.ToString();

        public static string GetStructuralSectionShapeName(Structure.StructuralSections.StructuralSectionShape shape) => shape.ToString();
    }

    public static partial class UnitUtils
    {
        private static readonly Dictionary<UnitType, DisplayUnitType[]> displayUnits = new Dictionary<UnitType, DisplayUnitType[]>
        {
            [UnitType.UT_Length] = new[] { DisplayUnitType.DUT_METERS, DisplayUnitType.DUT_CENTIMETERS, DisplayUnitType.DUT_MILLIMETERS,
                DisplayUnitType.DUT_DECIMAL_FEET, DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES, DisplayUnitType.DUT_FRACTIONAL_INCHES,
                DisplayUnitType.DUT_DECIMAL_INCHES, DisplayUnitType.DUT_METERS_CENTIMETERS },
            [UnitType.UT_Area] = new[] { DisplayUnitType.DUT_SQUARE_FEET, DisplayUnitType.DUT_SQUARE_INCHES, DisplayUnitType.DUT_SQUARE_METERS,
                DisplayUnitType.DUT_SQUARE_CENTIMETERS, DisplayUnitType.DUT_SQUARE_MILLIMETERS, DisplayUnitType.DUT_ACRES, DisplayUnitType.DUT_HECTARES },
            [UnitType.UT_Volume] = new[] { DisplayUnitType.DUT_CUBIC_YARDS, DisplayUnitType.DUT_CUBIC_FEET, DisplayUnitType.DUT_CUBIC_INCHES,
                DisplayUnitType.DUT_CUBIC_METERS, DisplayUnitType.DUT_CUBIC_CENTIMETERS, DisplayUnitType.DUT_CUBIC_MILLIMETERS,
                DisplayUnitType.DUT_LITERS, DisplayUnitType.DUT_GALLONS_US },
            [UnitType.UT_Angle] = new[] { DisplayUnitType.DUT_DECIMAL_DEGREES, DisplayUnitType.DUT_DEGREES_AND_MINUTES },
            [UnitType.UT_Number] = new[] { DisplayUnitType.DUT_GENERAL, DisplayUnitType.DUT_FIXED },
            [UnitType.UT_Slope] = new[] { DisplayUnitType.DUT_SLOPE_DEGREES, DisplayUnitType.DUT_PERCENTAGE, DisplayUnitType.DUT_RISE_OVER_FOOT,
                DisplayUnitType.DUT_RISE_OVER_INCHES, DisplayUnitType.DUT_RISE_OVER_MMS, DisplayUnitType.DUT_RATIO_10, DisplayUnitType.DUT_RATIO_12 },
            [UnitType.UT_Currency] = new[] { DisplayUnitType.DUT_CURRENCY },
            [UnitType.UT_HVAC_Temperature] = new[] { DisplayUnitType.DUT_FAHRENHEIT, DisplayUnitType.DUT_CELSIUS, DisplayUnitType.DUT_KELVIN, DisplayUnitType.DUT_RANKINE },
            [UnitType.UT_Piping_Temperature] = new[] { DisplayUnitType.DUT_FAHRENHEIT, DisplayUnitType.DUT_CELSIUS, DisplayUnitType.DUT_KELVIN, DisplayUnitType.DUT_RANKINE },
            [UnitType.UT_Electrical_Current] = new[] { DisplayUnitType.DUT_AMPERES, DisplayUnitType.DUT_KILOAMPERES, DisplayUnitType.DUT_MILLIAMPERES },
            [UnitType.UT_Electrical_Potential] = new[] { DisplayUnitType.DUT_VOLTS, DisplayUnitType.DUT_KILOVOLTS, DisplayUnitType.DUT_MILLIVOLTS },
            [UnitType.UT_Force] = new[] { DisplayUnitType.DUT_NEWTONS, DisplayUnitType.DUT_DECANEWTONS, DisplayUnitType.DUT_KILONEWTONS,
                DisplayUnitType.DUT_MEGANEWTONS, DisplayUnitType.DUT_KIPS, DisplayUnitType.DUT_KILOGRAMS_FORCE, DisplayUnitType.DUT_TONNES_FORCE, DisplayUnitType.DUT_POUNDS_FORCE },
        };

        public static IList<UnitType> GetValidUnitTypes() =>
            Enum.GetValues(typeof(UnitType)).Cast<UnitType>().Where(u => u != UnitType.UT_Undefined && u != UnitType.UT_Custom).ToList();

        /// <summary>The display units of the unit type (lengths for sizes and thicknesses; else the general number).</summary>
        public static IList<DisplayUnitType> GetValidDisplayUnits(UnitType unitType)
        {
            string name = unitType.ToString();
            if (displayUnits.TryGetValue(unitType, out DisplayUnitType[] units)) return units.ToList();
            if (name.EndsWith("Size") || name.EndsWith("Thickness") || name.EndsWith("SheetLength") || name == "UT_Reinforcement_Length")
                return displayUnits[UnitType.UT_Length].ToList();
            return new List<DisplayUnitType> { DisplayUnitType.DUT_GENERAL };
        }

        public static bool IsValidDisplayUnit(UnitType unitType, DisplayUnitType displayUnitType) => GetValidDisplayUnits(unitType).Contains(displayUnitType);

        public static UnitGroup GetUnitGroup(UnitType unitType)
        {
            string name = unitType.ToString();
            if (name.StartsWith("UT_HVAC")) return UnitGroup.HVAC;
            if (name.StartsWith("UT_Electrical") || name == "UT_WireSize" || name == "UT_Color_Temperature") return UnitGroup.Electrical;
            if (name.StartsWith("UT_Pip")) return UnitGroup.Piping;
            if (name.Contains("Force") || name.Contains("Moment") || name.StartsWith("UT_Reinforcement")
                || unitType == UnitType.UT_Stress || unitType == UnitType.UT_UnitWeight || unitType == UnitType.UT_TemperalExp)
                return UnitGroup.Structural;
            return UnitGroup.Common;
        }
    }

    public partial class ImageExportOptions
    {
        public ImageExportOptions() { }

        public ExportRange ExportRange { get; set; }
        public string FilePath { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ImageResolution ImageResolution { get; set; }
        public int PixelSize { get; set; } = 512;
        public ZoomFitType ZoomType { get; set; }
    }

    public partial class Document
    {
        /// <summary>Writes the view's image: a plain square of PixelSize (the stand-in draws no model) named after the view.</summary>
        public void ExportImage(ImageExportOptions options)
        {
            string extension = options.HLRandWFViewsFileType == ImageFileType.JPEGLossless ? ".jpg" : ".png";
            string path = Path.GetExtension(options.FilePath).Length > 0 ? options.FilePath : options.FilePath + extension;
            int size = Math.Max(1, options.PixelSize);
            using (var bitmap = new System.Drawing.Bitmap(size, size))
            {
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) graphics.Clear(System.Drawing.Color.White);
                bitmap.Save(path, extension == ".jpg" ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}
