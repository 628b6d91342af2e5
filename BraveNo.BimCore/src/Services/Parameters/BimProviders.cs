/*
 * Turns Revit elements into ParamInfo descriptors for the parameters on each element, on its type
 * and, for family instances, on its family. ElementsParametersInfoProviderLazy walks the elements
 * lazily and asks three injected providers for the Parameter objects at each level. It hands each
 * parameter, with its ParameterSource, to a ParamInfo provider. ParamInfoProvider builds each
 * ParamInfo: name, storage and parameter type, a key string, value converters and a checker, and
 * value accessors from two injected factories. GetParameterProvider chooses how a parameter will
 * later be found again on an element, either by built-in id or by name.
 */
using BraveNo.BimCore.Enums;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueProviders.Implementations.Parameters;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.CommonControls.Filtering.Implementations.FiltersBy;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.ElementUtils;
using BraveNo.Revit.UnitUtilities;
using ParameterSource = BraveNo.BimCore.Enums.ParameterSource;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Common.Filtering.Interfaces;

namespace BraveNo.BimCore.Services.Parameters
{
    /// <summary>
    /// Calculated parameters have their own step in ElementsParametersInfoProviderLazy; this
    /// implementation contributes none, so that step yields nothing.
    /// </summary>
    public class ElementInstanceCalculatedParametersProvider : IValueProvider<Element, IEnumerable<ParamInfo>>
    {
        public IEnumerable<ParamInfo> Provide(Element item)
        {
            return Enumerable.Empty<ParamInfo>();
        }
    }
    /// <summary>
    /// Yields nothing, for callers that need a parameter provider which adds no parameters.
    /// </summary>
    public class EmptyElementParametersProvider : IValueProvider<Element, IEnumerable<Parameter>>
    {
        public IEnumerable<Parameter> Provide(Element item)
        {
            yield break;
        }
    }
    public class FamilyParametersProvider : IValueProvider<Element, IEnumerable<Parameter>>
    {
        public IEnumerable<Parameter> Provide(Element item)
        {
            // Yields at most one parameter, the built-in one with this raw enum value, and nothing
            // when the element lacks it.
            var parameter = item.GetParameter((BuiltInParameter)(-1001550));
            if (parameter != null)
                yield return parameter;
        }
    }

    public class ElementTypeParametersProvider : IValueProvider<Element, IEnumerable<Parameter>>
    {
        /// <summary>
        /// Yields the type name parameter and a second built-in parameter first when present, then
        /// the ordered parameters; nothing here removes a parameter that appears both in front and
        /// in the ordered list.
        /// </summary>
        public IEnumerable<Parameter> Provide(Element item)
        {
            var parameter = item.GetParameter(BuiltInParameter.SYMBOL_NAME_PARAM);
            if (parameter != null)
                yield return parameter;

            var parameterFamilyName = item.GetParameter((BuiltInParameter)(-1002001));
            if (parameterFamilyName != null)
                yield return parameterFamilyName;

            foreach (var p in item.GetOrderedParameters())
            {
                // Parameters with StorageType.None hold no value, so they are left out.
                if (p.StorageType != StorageType.None)
                {
                    yield return p;
                }
            }
        }
    }

    /// <summary>
    /// Same shape as the type provider, but it leads with a different built-in parameter and the
    /// family-and-type parameter.
    /// </summary>
    public class ElementInstanceParametersProvider : IValueProvider<Element, IEnumerable<Parameter>>
    {
        public IEnumerable<Parameter> Provide(Element item)
        {
            var parameter = item.GetParameter((BuiltInParameter)(-1002100));
            if (parameter != null)
                yield return parameter;

            var parameterFamilyAndType = item.GetParameter(BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM);
            if (parameterFamilyAndType != null)
                yield return parameterFamilyAndType;

            foreach (var p in item.GetOrderedParameters())
            {
                if (p.StorageType != StorageType.None)
                {
                    yield return p;
                }
            }
        }
    }

    /// <summary>
    /// Nothing is read until the result is enumerated; for each element the output comes in the
    /// order calculated, instance, type, family.
    /// </summary>
    public class ElementsParametersInfoProviderLazy : IValueProvider<IEnumerable<Models.BimElement.IBimElement>, IEnumerable<ParamInfo>>
    {
        private IValueProvider<System.Tuple<Parameter, ParameterSource>, ParamInfo> _paramInfoProvider;
        private IValueProvider<Element, IEnumerable<Parameter>> _instanceParametersProvider;
        private IValueProvider<Element, IEnumerable<Parameter>> _typeParametersProvider;
        private IValueProvider<Element, IEnumerable<Parameter>> _familyParametersProvider;
        private IValueProvider<Element, IEnumerable<ParamInfo>> _instanceCalculatedParametersProvider;
        public ElementsParametersInfoProviderLazy(IValueProvider<System.Tuple<Parameter, ParameterSource>, ParamInfo> paramInfoProvider,
            IValueProvider<Element, IEnumerable<Parameter>> instanceParametersProvider,
            IValueProvider<Element, IEnumerable<Parameter>> typeParametersProvider,
            IValueProvider<Element, IEnumerable<Parameter>> familyParametersProvider)
        {
            _paramInfoProvider = paramInfoProvider;
            _instanceParametersProvider = instanceParametersProvider;
            _typeParametersProvider = typeParametersProvider;
            _familyParametersProvider = familyParametersProvider;
            // The calculated provider is not injected; it is always the empty implementation, so
            // that step yields nothing.
            _instanceCalculatedParametersProvider = new ElementInstanceCalculatedParametersProvider();
        }

        public IEnumerable<ParamInfo> Provide(IEnumerable<Models.BimElement.IBimElement> elements)
        {
            if (elements != null)
            {
                foreach (var element in elements)
                {
                    // Null entries and entries that wrap no Revit element are skipped without
                    // output.
                    if (element?.E != null)
                    {
                        var instanceCalculatedParameters = _instanceCalculatedParametersProvider.Provide(element.E);
                        if (instanceCalculatedParameters != null)
                        {
                            // Yielding happens only when at least one entry is non-null; once that
                            // holds, all entries, null ones included, are yielded.
                            if (instanceCalculatedParameters.Any(x => x != null))
                            {
                                foreach (ParamInfo pi in instanceCalculatedParameters)
                                {
                                    yield return pi;
                                }
                            }
                        }
                        var instanceParameters = _instanceParametersProvider.Provide(element.E);
                        foreach (var p in instanceParameters)
                        {
                            // Each result comes from _paramInfoProvider, which in
                            // ParamInfoProvider returns null when building fails, so consumers can
                            // receive null entries.
                            yield return _paramInfoProvider.Provide(new Tuple<Parameter, ParameterSource>(p, ParameterSource.Instance));
                        }

                        // The type is looked up through the element's own document and type id;
                        // when GetElement returns null, the type step is skipped.
                        Element e = element?.E?.Document.GetElement(element?.E?.GetTypeId());
                        if (e != null)
                        {
                            var typeParameters = _typeParametersProvider.Provide(e);
                            foreach (var p in typeParameters)
                            {
                                yield return _paramInfoProvider.Provide(new Tuple<Parameter, ParameterSource>(p, ParameterSource.Type));
                            }
                        }

                        if (element?.E is FamilyInstance)
                        {
                            // Family parameters are read only when the instance has a symbol whose
                            // family exposes a parameter set; the family element itself is what
                            // goes to the family provider.
                            if ((element?.E as FamilyInstance).Symbol?.Family?.Parameters != null)
                            {
                                var family = (element.E as FamilyInstance).Symbol.Family;
                                var familyParameters = _familyParametersProvider.Provide(family);
                                foreach (var p in familyParameters)
                                {
                                    yield return _paramInfoProvider.Provide(new Tuple<Parameter, ParameterSource>(p, ParameterSource.Family));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    public class ParamInfoProvider : IValueProvider<System.Tuple<Parameter,ParameterSource>,ParamInfo>
    {
        /// <summary>
        /// _doc feeds the converters and the checker; the two factories build the per-parameter
        /// value accessor and criteria comparer.
        /// </summary>
        private Document _doc;
        private IFactory<IValueGeterAndSetter<Element, Parameter, object>, Parameter> _parameterValueProviderFactory;
        private IFactory<ICriteriaComparer<Element, Parameter, object>, Parameter> _parameterValueComparisionFactory;

        public ParamInfoProvider(Document doc,
            Repository.Data.Factory.Interfaces.IFactory<Common.ValueProviders.Interfaces.IValueGeterAndSetter<Element, Parameter, object>, Parameter> parameterValueProviderFactory,
            Repository.Data.Factory.Interfaces.IFactory<Common.Filtering.Interfaces.ICriteriaComparer<Element, Parameter, object>, Parameter> parameterValueComparisionFactory)
        {
            _doc = doc;
            _parameterValueProviderFactory = parameterValueProviderFactory;
            _parameterValueComparisionFactory = parameterValueComparisionFactory;
        }

        public ParamInfo Provide(Tuple<Parameter, ParameterSource> item)
        {
            return ConstructParamInfo(item.Item1, item.Item2);
        }
        /// <summary>
        /// Any exception while building makes the result null, so one bad parameter does not stop
        /// the caller's enumeration; only the unit step has its own catch and lets construction go
        /// on.
        /// </summary>
        private ParamInfo ConstructParamInfo(Parameter p, ParameterSource parameterSource)
        {
            ParamInfo parameterInfo = null;
            try
            {
                // Adding one turns a plain source into its shared variant; this depends on
                // ParameterSource placing each Shared member right after its plain one, which the
                // TypeShared, FamilyShared and InstanceShared checks in GetParameterProvider
                // expect.
                parameterSource = p.IsShared ? parameterSource + 1 : parameterSource;
                var bip = p.GetBuiltInParameterEnum();
                parameterInfo = new ParamInfo()
                {
                    P = p,
                    Name = p.Definition.Name,
                    Source = parameterSource,
                    ParamStorageType = p.StorageType,
                    Type = p.Definition.ParameterType,
                    Guid = ConstructParameterGuid(p, parameterSource, bip),
                    BiP = bip,
                    IsReadOnly = p.IsReadOnly,
                    ValueConverterFromApi = ElementFilterByFactory.GetValueConverterFromApi(_doc, p),
                };

                // Element id parameters get a converter that shows the referenced element as a
                // name, replacing the one from ElementFilterByFactory.
                if (parameterInfo.P.StorageType == StorageType.ElementId)
                {
                    parameterInfo.ValueConverterFromApi = new ElementAsNameValueConverter();
                }

                // Yes/No parameters store integers, so they get an int-to-bool converter; being
                // assigned last, it overrides the earlier converters.
                if (parameterInfo.Type == ParameterType.YesNo)
                {
                    parameterInfo.ValueConverterFromApi = new IntAsBoolValueConverter();
                }

                parameterInfo.ValueChecker = ElementFilterByFactory.GetValueChecker(_doc, parameterInfo.P);

                // Reading unit information can throw; the empty catch keeps the ParamInfo, with
                // the unit fields left at whatever was set before the failure.
                try
                {
                    parameterInfo.UT = p.Definition.UnitType;
                    // DUT and the to-API converter are set only for unit types that MyUnit
                    // accepts.
                    if (MyUnit.IsValidUnitType(p.Definition.UnitType))
                    {
                        parameterInfo.DUT = p.DisplayUnitType;
                        parameterInfo.ValueConverterToApi = new Common.ValueConverter.Implementations.ToApiValueConverter(_doc, parameterInfo.UT);
                    }
                }
                catch
                {
                }

                // If this factory returns null, the assignment two lines down throws and the whole
                // result becomes null.
                parameterInfo.ParameterProvider = _parameterValueProviderFactory.Construct(p);
                // The comparer factory may be absent, which leaves CriteriaComparer null rather
                // than failing.
                parameterInfo.CriteriaComparer = _parameterValueComparisionFactory?.Construct(p);
                // The accessor receives the lookup strategy chosen from the final source (shared
                // or not) and the built-in id.
                parameterInfo.ParameterProvider.ParameterProvider = GetParameterProvider(p, parameterInfo.Source, parameterInfo.BiP);
            }
            catch
            {
                parameterInfo = null;
            }
            return parameterInfo;
        }

        private string ConstructParameterGuid(Parameter p, ParameterSource parameterSource, BuiltInParameter bip)
        {
            // Joins name or built-in name, source, shared GUID or "-1", and the built-in's
            // integer. Example: a non-shared, non-built-in instance parameter named Width gives
            // "Width-Instance--1-" followed by the integer of INVALID; made shared, it gives
            // InstanceShared and its GUID in place of -1.
            var name = bip == BuiltInParameter.INVALID ? p.Definition.Name : bip.ToString();
            var shared = p.IsShared ? p.GUID.ToString() : "-1";
            return string.Format("{0}-{1}-{2}-{3}", name, parameterSource.ToString(), shared, (int)bip);
        }

        /// <summary>
        /// A built-in id takes priority: lookup by that id on the type for Type, on the family for
        /// Family, otherwise on the element. Without one, lookup is by definition name, with a flag
        /// saying whether the parameter is shared. EmptyParameterProvider is only the starting
        /// value, because every branch replaces it.
        /// </summary>
        internal static Common.ValueProviders.Interfaces.IValueProvider<Element, Parameter> GetParameterProvider(Parameter p, ParameterSource source, BuiltInParameter bip)
        {

            Common.ValueProviders.Interfaces.IValueProvider<Element, Parameter> parameterProvider = new EmptyParameterProvider();
            if (bip != BuiltInParameter.INVALID)
            {
                if (source == ParameterSource.Type)
                {
                    parameterProvider = new ParameterByTypeBuiltInProvider(bip);
                }
                else if (source == ParameterSource.Family)
                {
                    parameterProvider = new ParameterByFamilyBuiltInProvider(bip);
                }
                else
                {
                    parameterProvider = new ParameterByBuiltInProvider(bip);
                }
            }
            else
            {
                if (source == ParameterSource.Type || source == ParameterSource.TypeShared)
                {
                    parameterProvider = new ParameterByTypeParameterNameProviderAndSharedOrNot(p.Definition.Name, source == ParameterSource.TypeShared);
                }
                else if (source == ParameterSource.Family || source == ParameterSource.FamilyShared)
                {
                    parameterProvider = new ParameterByFamilyParameterNameProvider(p.Definition.Name, source == ParameterSource.FamilyShared);
                }
                else
                {
                    parameterProvider = new ParameterByParameterNameProviderAndSharedOrNot(p.Definition.Name, source == ParameterSource.InstanceShared);
                }
            }

            return parameterProvider;
        }
    }
}
