using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.BimCore.Enums;
using BraveNo.BimCore.Helpers;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.Parameters;
using BraveNo.Revit.UnitUtilities;

namespace BraveNo.BimCore.Services.ValueFormmaters
{
    /// <summary>
    /// A unit type with the display unit its values are shown in.
    /// </summary>
    public class UnitsProviderResult
    {
        public UnitType Ut { get; set; }

        public DisplayUnitType Dut { get; set; }
    }

    public static class ParamInfosByElementsProviderUtils
    {
        /// <summary>
        /// The unit pair of a parameter with units (its unit type's first display unit); null for
        /// one without.
        /// </summary>
        public static UnitsProviderResult GetUnitsPair(ParameterType parameterType, UnitType unitType)
        {
            if (!MyUnit.IsValidUnitType(unitType))
            {
                return null;
            }
            return new UnitsProviderResult { Ut = unitType, Dut = UnitUtils.GetValidDisplayUnits(unitType).First() };
        }

        /// <summary>
        /// The count column: 1 per element, so that a group's sum is its count.
        /// </summary>
        public static ParamInfo GetNumberParameter() => Calculated("Count", e => 1, StorageType.Integer);

        /// <summary>
        /// The row number column, filled by the table that shows the rows.
        /// </summary>
        public static ParamInfo GetRowNumberParameter() => Calculated("Row Number", e => null, StorageType.Integer);

        /// <summary>
        /// The element id column.
        /// </summary>
        public static ParamInfo GetUserIdNumberParameter() => Calculated("Element Id", e => e.Id.IntegerValue, StorageType.Integer);

        private static ParamInfo Calculated(string name, System.Func<Element, object> value, StorageType storageType)
        {
            return new ParamInfo
            {
                Name = name,
                Guid = name + "-Calculated",
                BiP = BuiltInParameter.INVALID,
                Source = ParameterSource.Calculated,
                ParamStorageType = storageType,
                IsReadOnly = true,
                ParameterProvider = new CalculatedValueProvider(value),
            };
        }
    }
}
