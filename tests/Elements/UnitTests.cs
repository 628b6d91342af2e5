using Autodesk.Revit.DB;
using BraveNo.Revit.UnitUtilities;
using Xunit;

namespace Tests.Elements
{
    /// <summary>
    /// Values typed and shown in a document's display units, as the add-ins' tables and settings
    /// read and write them.
    /// </summary>
    public class UnitTests
    {
        [Fact]
        public void Typed_values_are_read_in_display_units_and_shown_rounded()
        {
            var metric = new Document { DisplayUnitSystem = DisplayUnit.METRIC };
            var result = false;

            Assert.Equal(250 / 304.8, MyUnit.ConvertToApiFromVisibleStringValue("250 mm", metric, UnitType.UT_Length, ref result), 9);
            Assert.True(result);
            Assert.Equal(0, MyUnit.ConvertToApiFromVisibleStringValue("abc", metric, UnitType.UT_Length, ref result));
            Assert.False(result);
            Assert.Equal(1.5, MyUnit.ConvertToApiFromVisibleStringValue("1' 6\"", metric, UnitType.UT_Length, ref result), 9);
            Assert.Equal(1.0 + 6.5 / 12, MyUnit.ConvertFractionalStringToApi("1'-6 1/2\""), 9);

            Assert.Equal(305.ToString("F0"), MyUnit.ConvertFromApiToVisibleStringValue(1.0, metric, UnitType.UT_Length));
            Assert.Equal("1.00 ft", MyUnit.ConvertFromApiToVisibleStringValue(1.0, new Document(), UnitType.UT_Length, true).Replace(',', '.'));
        }
    }
}
