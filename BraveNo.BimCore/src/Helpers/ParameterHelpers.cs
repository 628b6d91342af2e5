using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.BimCore.Enums;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.Parameters;
using BraveNo.Common.ValueProviders.Interfaces;

namespace BraveNo.BimCore.Helpers
{
    public static class ParamUtils
    {
        /// <summary>
        /// The element's parameters that hold a value, in the host's order; none for no element.
        /// source and groupName name the set for the caller.
        /// </summary>
        public static IEnumerable<Parameter> GetAll(Element element, ParameterSource source, string groupName)
        {
            if (element == null)
            {
                return Enumerable.Empty<Parameter>();
            }
            return element.GetOrderedParameters().Where(x => x.StorageType != StorageType.None).ToList();
        }
    }

    public static class BuiltInParameterHelper
    {
        private static readonly HashSet<BuiltInParameter> TypeNaming = new HashSet<BuiltInParameter>
        {
            BuiltInParameter.ELEM_TYPE_PARAM,
            BuiltInParameter.ELEM_FAMILY_PARAM,
            BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM,
            BuiltInParameter.SYMBOL_ID_PARAM,
            BuiltInParameter.SYMBOL_NAME_PARAM,
            BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM,
        };

        /// <summary>
        /// False for the parameters that name an element's type or family (they count types, not
        /// elements); true for the rest.
        /// </summary>
        public static bool IsParameterCountable(BuiltInParameter parameter) => !TypeNaming.Contains(parameter);
    }

    /// <summary>
    /// Two parameter columns are the same when name, source, shared GUID and built-in id agree.
    /// </summary>
    public class ParameterByGuidIdComparer : IEqualityComparer<ParamInfo>
    {
        public bool Equals(ParamInfo x, ParamInfo y)
        {
            if (x == null || y == null)
            {
                return x == null && y == null;
            }
            return x.Name == y.Name && x.Source == y.Source && x.Guid == y.Guid && x.BiP == y.BiP;
        }

        public int GetHashCode(ParamInfo obj) => (obj?.Name ?? string.Empty).GetHashCode() ^ (obj?.Guid ?? string.Empty).GetHashCode() ^ (int)(obj?.BiP ?? 0);
    }

    /// <summary>
    /// The element's "Assembly Reference Tag" parameter, or null.
    /// </summary>
    public class AssemblyReferenceTagProvider : IValueProvider<Element, Parameter>
    {
        public Parameter Provide(Element item) => item?.LookupParameter("Assembly Reference Tag");
    }

    public enum BuiltInParameterUnitType
    {
        XYZ_Position,
    }

    /// <summary>
    /// Builds calculated columns from a value of the element's location.
    /// </summary>
    public class TypeBuilder<T>
    {
        private readonly BuiltInParameter _parameter;
        private readonly BuiltInParameterUnitType _unitType;

        public TypeBuilder(BuiltInParameter parameter, BuiltInParameterUnitType unitType)
        {
            _parameter = parameter;
            _unitType = unitType;
        }

        /// <summary>
        /// A read-only length column: coordinate(location point) of each element with a point
        /// location (a curve's start point); null for others.
        /// </summary>
        public ParamInfo GetParameterForPoint(Func<XYZ, double> coordinate, string name, BuiltInCategory category)
        {
            return new ParamInfo
            {
                Name = name,
                Guid = name + "-" + _unitType,
                BiP = _parameter,
                Source = ParameterSource.Calculated,
                ParamStorageType = StorageType.Double,
                UT = UnitType.UT_Length,
                IsReadOnly = true,
                ParameterProvider = new CalculatedValueProvider(e =>
                {
                    var point = (e.Location as LocationPoint)?.Point ?? (e.Location as LocationCurve)?.Curve.GetEndPoint(0);
                    return point == null ? (object)null : coordinate(point);
                }),
            };
        }
    }

    /// <summary>
    /// The column of the model each element comes from: the link's title, or the project's.
    /// </summary>
    public class ParamInfosByElementsUiParamProvider : IProvider<IEnumerable<ParamInfo>>
    {
        private readonly Instance _linkInstance;
        private readonly Document _doc;

        public ParamInfosByElementsUiParamProvider(Instance linkInstance, Document doc)
        {
            _linkInstance = linkInstance;
            _doc = doc;
        }

        public IEnumerable<ParamInfo> Provide()
        {
            var title = (_linkInstance as RevitLinkInstance)?.GetLinkDocument()?.Title ?? _doc?.Title;
            yield return new ParamInfo
            {
                Name = "Model",
                Guid = "Model-Calculated",
                BiP = BuiltInParameter.INVALID,
                Source = ParameterSource.Calculated,
                IsReadOnly = true,
                ParameterProvider = new CalculatedValueProvider(e => title),
            };
        }
    }
}
