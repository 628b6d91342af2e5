/*
 * Builds the set of parameter columns for a group of elements. For each element, Provide gathers
 * instance, type and family parameters through ParamUtils, screens them with FilterParameter and
 * turns each one into a ParamInfo in Init. It also hand-builds entries for the assembly reference
 * tag and for the type and family id parameters. After the loop it appends the fixed number
 * columns, removes duplicates with the comparer, points each value reader at a cross-element
 * lookup, and then adds unit columns and X/Y/Z coordinate columns. The Consider flags are read
 * while Provide runs, so they must be set before it is called.
 */
using BraveNo.BimCore.Enumerations;
using BraveNo.BimCore.Enums;
using BraveNo.BimCore.Helpers;
using BraveNo.BimCore.Models.BimElement;
using BraveNo.BimCore.Models.Parameters;
using BraveNo.BimCore.Services.ValueFormmaters;
using BraveNo.Common.ValueConverter.Implementations;
using BraveNo.Common.ValueProviders.Implementations;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.BimCore.Services.Parameters
{
    /// <summary>
    /// Collects the union of parameter descriptions over a set of elements. The Consider flags
    /// narrow the collection to instance or type parameters, and to shared or non-shared ones.
    /// </summary>
    public class ParamInfosByElementsProvider : IValueProvider<IEnumerable<IBimElement>, IEnumerable<ParamInfo>>
    {
        /// <summary>
        /// Gates type-level data: type parameters, family parameters and the family id column.
        /// </summary>
        public bool ConsiderTypeParams { get; set; } = true;

        /// <summary>
        /// Gates instance parameters, the assembly reference tag, the two type id columns and the
        /// X/Y/Z columns.
        /// </summary>
        public bool ConsiderInstanceParams { get; set; } = true;

        /// <summary>
        /// When false, FilterParameter rejects shared parameters from the instance, type and family
        /// lists.
        /// </summary>
        public bool ConsiderSharedParams { get; set; } = true;

        /// <summary>
        /// When false, non-shared parameters are rejected, and neither the assembly reference tag
        /// nor the unit columns are added.
        /// </summary>
        public bool ConsiderNotSharedParams { get; set; } = true;

        /// <summary>
        /// Only its Document is used, to build the unit columns after the element loop.
        /// </summary>
        private readonly DocumentContainer _docH;
        /// <summary>
        /// Decides which ParamInfo entries count as the same column in the Distinct call in
        /// Provide.
        /// </summary>
        private readonly IEqualityComparer<ParamInfo> _parameterEqualityComparer;

        public ParamInfosByElementsProvider(DocumentContainer docH)
        {
            _docH = docH;
            _parameterEqualityComparer = new ParameterByGuidIdComparer();
        }

        /// <summary>
        /// A null input returns the empty starting list with none of the fixed columns. Any
        /// non-null input, even an empty one, gets the number columns plus the unit and coordinate
        /// columns the flags allow.
        /// </summary>
        public IEnumerable<ParamInfo> Provide(IEnumerable<IBimElement> input)
        {

            // Concat chains stay deferred until the Distinct and ToList further down, so every
            // element's Select runs only at that point.
            IEnumerable<ParamInfo> parameters = new List<ParamInfo>();

            if (input != null)
            {
                foreach (IBimElement bimE in input)
                {
                    // Null elements and elements with no Revit element are skipped and contribute
                    // nothing.
                    if(bimE != null && bimE.E != null)
                    {
                        IEnumerable<ParamInfo> instanceParams = null;
                        IEnumerable<ParamInfo> typeParams = null;
                        IEnumerable<ParamInfo> familyParams = null;

                        if (ConsiderInstanceParams)
                        {
                            IEnumerable<Parameter> instanceElementParams = ParamUtils.GetAll(bimE.E, ParameterSource.Instance, "Instance Parameters");
                            // Any lets an element with no parameters leave instanceParams null, so
                            // nothing is concatenated for it.
                            if(instanceElementParams.Any())
                                instanceParams = instanceElementParams.Where(x => FilterParameter(x)).Select(x => Init(x, bimE));
                        }

                        // Type parameters are read only when the element's type resolves to an
                        // element other than the element itself.
                        if (ConsiderTypeParams && bimE.E.Document.GetElement(bimE.E.GetTypeId())?.Id != bimE.E.Id)
                        {
                            // Init receives the instance and not the type element, so the source
                            // it records comes from IsTypeOf checked against the instance.
                            IEnumerable<Parameter> typeElementParams = ParamUtils.GetAll(bimE.E.Document.GetElement(bimE.E.GetTypeId()), ParameterSource.Type, "Type Parameters");
                            if(typeElementParams.Any())
                                typeParams = typeElementParams.Where(x => FilterParameter(x)).Select(x => Init(x, bimE));

                        }

                        // Stays null unless AssemblyReferenceTagProvider returns a parameter for
                        // this element.
                        ParamInfo refAssemblyTagParam = null;

                        // The assembly reference tag counts as a non-shared instance parameter, so
                        // both flags must be on.
                        if (ConsiderInstanceParams && ConsiderNotSharedParams)
                        {
                            var refAssemblyTagProvider = new AssemblyReferenceTagProvider();
                            var assemblyRefTag = refAssemblyTagProvider.Provide(bimE.E);

                            if (assemblyRefTag != null)
                            {
                                // Built by hand rather than through Init. It is marked editable,
                                // reads through an element id getter, and gets a numeric string
                                // checker unless its storage is String.
                                refAssemblyTagParam = new ParamInfo()
                                {
                                    P = assemblyRefTag,
                                    Name = assemblyRefTag.Definition.Name,
                                    Guid = !assemblyRefTag.IsShared ? "" : assemblyRefTag.GUID.ToString(),
                                    BiP = BuiltInParameter.INVALID,
                                    Source = ParameterSource.Instance,
                                    ParamStorageType = assemblyRefTag.StorageType == StorageType.None ? StorageType.String : assemblyRefTag.StorageType,
                                    DisplayGroup = DisplayGroupType.Column,
                                    ParameterProvider = new ElementIdParamGetter(ParameterSource.Instance),
                                    IsReadOnly = false,
                                    ValueChecker = (assemblyRefTag.StorageType == StorageType.String) ?
                                                    new Common.ValueChecking.Implementations.EmptyValueChecker() : new Common.ValueChecking.Implementations.DoubleStringValueChecker(),
                                };
                            }
                        }

                        // The order of concatenation decides which entry Distinct keeps: instance
                        // parameters first, then type parameters, the tag, and then the type id
                        // and family entries added below.
                        if (instanceParams != null) parameters = parameters.Concat(instanceParams);
                        if (typeParams != null) parameters = parameters.Concat(typeParams);
                        if (refAssemblyTagParam != null) parameters = parameters.Concat(new ParamInfo[] { refAssemblyTagParam });

                        if (ConsiderInstanceParams)
                        {
                            // The type parameters are read-only element ids that are shown by the
                            // type name.
                            BuiltInParameter[] typesParams = { BuiltInParameter.ELEM_TYPE_PARAM , BuiltInParameter.SYMBOL_ID_PARAM};

                            foreach (BuiltInParameter biP in typesParams)
                            {
                                // An element that lacks one of these parameters simply contributes
                                // no entry for it.
                                Parameter parameter = bimE.E.GetParameter(biP);

                                if (parameter != null)
                                {
                                    // Both entries report element id storage with the type name
                                    // converter, whatever the parameter holds, and are read-only.
                                    // Their element id storage is what lets the filter provider's
                                    // default branch admit them.
                                    var paramInfo = new ParamInfo()
                                    {
                                        P = parameter,
                                        Name = parameter.Definition.Name,
                                        Guid = !parameter.IsShared ? "" : parameter.GUID.ToString(),
                                        BiP = biP,
                                        Source = ParameterSource.Instance,
                                        ParamStorageType = StorageType.ElementId,
                                        DisplayGroup = DisplayGroupType.Column,
                                        ParameterProvider = new ElementIdParamGetter(ParameterSource.Instance),
                                        IsReadOnly = true,
                                        ValueChecker = new Common.ValueChecking.Implementations.InvalidIntValueChecker(),
                                        ValueConverterFromApi = new ElementIdToElementTypeNameConverter()
                                    };
                                    parameters = parameters.Concat(new ParamInfo[] { paramInfo });
                                }
                            }
                        }

                        // Family parameters are read from the type of the element's type, or from
                        // the family when that type has no type of its own.
                        if (ConsiderTypeParams && bimE.E.Document.GetElement(bimE.E.GetTypeId())?.Id != bimE.E.Id)
                        {
                            // Same lookup as in the condition above. E is null when the type id
                            // does not resolve to an element, and then no family data is added.
                            Element E = bimE.E.Document.GetElement(bimE.E.GetTypeId());

                            if (E != null)
                            {
                                Element familyE = bimE.E.Document.GetElement(E.GetTypeId()) ?? (E as FamilySymbol)?.Family;
                                // With no family element the sequence is empty, so familyParams
                                // stays null and nothing is concatenated.
                                IEnumerable<Parameter> familyElementParams = familyE == null ? Enumerable.Empty<Parameter>() : ParamUtils.GetAll(familyE, ParameterSource.Family, "Family Parameters");
                                if (familyElementParams.Any())
                                    familyParams = familyElementParams.Where(x => FilterParameter(x)).Select(x => Init(x, bimE));

                                if (familyParams != null) parameters = parameters.Concat(familyParams);

                                // The family id parameter is read from the type element rather
                                // than the instance, and is recorded with Family source.
                                var parameter = E.GetParameter(BuiltInParameter.ELEM_FAMILY_PARAM);

                                if (parameter != null)
                                {
                                    var paramInfo = new ParamInfo()
                                    {
                                        P = parameter,
                                        Name = parameter.Definition.Name,
                                        Guid = !parameter.IsShared ? "" : parameter.GUID.ToString(),
                                        BiP = BuiltInParameter.ELEM_FAMILY_PARAM,
                                        Source = ParameterSource.Family,
                                        ParamStorageType = StorageType.ElementId,
                                        DisplayGroup = DisplayGroupType.Column,
                                        ParameterProvider = new ElementIdParamGetter(ParameterSource.Family),
                                        IsReadOnly = true,
                                        ValueChecker = new Common.ValueChecking.Implementations.InvalidIntValueChecker(),
                                        ValueConverterFromApi = new ElementIdToElementTypeNameConverter()
                                    };

                                    parameters = parameters.Concat(new ParamInfo[] { paramInfo });
                                }
                            }
                        }
                    }
                }


                // Number, row number and user id columns are always added, even when the input is
                // empty.
                parameters = parameters.Concat(new ParamInfo[] { ParamInfosByElementsProviderUtils.GetNumberParameter(),
                    ParamInfosByElementsProviderUtils.GetRowNumberParameter(),
                    ParamInfosByElementsProviderUtils.GetUserIdNumberParameter() });

                // Duplicates across elements are removed by the GUID/id comparer; the first
                // occurrence is kept, so the source and provider come from the first element that
                // had the parameter.
                parameters = parameters.Distinct(_parameterEqualityComparer).ToList();

                // Each column finds its parameter on any element as ParamInfoProvider looks it up.
                foreach (var info in parameters)
                    if (info.ParameterProvider is ParameterValueProvider reader)
                        reader.ParameterProvider = ParamInfoProvider.GetParameterProvider(info.P, info.Source, info.BiP);

                // The link transform is taken from the first element only and is applied to the
                // X/Y/Z columns of every element.
                var linkInstance = input.FirstOrDefault()?.DocInst;
                // With no link instance, Identity leaves the coordinates unchanged.
                var linkTransform = linkInstance == null ? Transform.Identity : linkInstance.GetTransform();

                var unitsProvider = new ParamInfosByElementsUiParamProvider(linkInstance, _docH.Document);

                // These are added after Distinct, so they are not deduplicated against the
                // collected parameters.
                if (ConsiderNotSharedParams)
                    parameters = parameters.Concat(unitsProvider.Provide());

                if (ConsiderInstanceParams)
                {
                    // Coordinate columns map element points into host coordinates through the link
                    // transform.
                    var typeB = new TypeBuilder<XYZ>(GetXYZBiP(BuiltInCategory.INVALID), BuiltInParameterUnitType.XYZ_Position);                    

                    // The lambdas capture linkTransform, so each point is transformed when a
                    // column value is computed, not when the column is built here.
                    parameters = parameters.Concat(new[]
                    {
                        typeB.GetParameterForPoint(xyz => linkTransform.OfPoint(xyz).X, "X (Linked Model x)", BuiltInCategory.INVALID),
                        typeB.GetParameterForPoint(xyz => linkTransform.OfPoint(xyz).Y,  "Y (Linked Model x)", BuiltInCategory.INVALID),
                        typeB.GetParameterForPoint(xyz => linkTransform.OfPoint(xyz).Z,  "Z (Linked Model x)", BuiltInCategory.INVALID)
                    });
                    
                }
            }
            // When either flag adds columns after Distinct, the returned sequence is a Concat over
            // the list and is enumerated lazily by the caller. Otherwise it is the list itself.
            return parameters;
        }

        /// <summary>
        /// With both shared and non-shared turned off, no parameter passes.
        /// </summary>
        private bool FilterParameter(Parameter parameter)
        {
            // Example: with ConsiderSharedParams false and ConsiderNotSharedParams true, a shared
            // parameter fails the first test and a non-shared one stays true. With only
            // ConsiderNotSharedParams false, only shared parameters pass.
            bool result = true;
            if (!ConsiderSharedParams)
            {
                result = !parameter.IsShared;
            }
            if (!ConsiderNotSharedParams)
            {
                result = result && parameter.IsShared;
            }
            return result;
        }

        /// <summary>
        /// Builds a ParamInfo for a parameter found on the element, its type or its family. The
        /// ParameterValueProvider created here is replaced after Distinct in Provide.
        /// </summary>
        private ParamInfo Init(Parameter parameter, IBimElement bimE)
        {
            ParameterSource elementType = ParameterSource.Instance;

            IValueGeterAndSetter<Element, Parameter, object> parameterVP = null;

            // The source is decided by whether the parameter belongs to the element's type or to
            // the instance, and whether it is shared.
            if (parameter.IsTypeOf(bimE.E))
            {
                // For example, a shared parameter that belongs to the type gives TypeShared, and a
                // non-shared parameter on the instance gives Instance.
                elementType = parameter.IsShared ? ParameterSource.TypeShared : ParameterSource.Type;
                parameterVP = new ParameterValueProvider(elementType);
            }
            else
            {
                elementType = parameter.IsShared ? ParameterSource.InstanceShared : ParameterSource.Instance;
                parameterVP = new ParameterValueProvider(elementType);
            }

            // Storage None is reported as String, and Guid stays empty for non-shared parameters.
            ParamInfo tmpParam = new ParamInfo
            {
                P = parameter,
                Name = parameter.Definition.Name,
                Guid = !parameter.IsShared ? "" : parameter.GUID.ToString(),
                BiP = parameter.Id.GetBuiltInParameter(),
                Source = elementType,
                ParamStorageType = (parameter.StorageType == StorageType.None) ? StorageType.String : parameter.StorageType,
                DisplayGroup = DisplayGroupType.Column,
                ParameterProvider = parameterVP,
                IsReadOnly = parameter.IsReadOnly,

                ValueChecker = IsParameterDoubleString(parameter) ?
                                new Common.ValueChecking.Implementations.DoubleStringValueChecker() :
                                new Common.ValueChecking.Implementations.EmptyValueChecker()
            };

            // Unit and display unit are set only when a unit pair is known; otherwise they stay
            // undefined.
            UnitsProviderResult unitsPair = ParamInfosByElementsProviderUtils.GetUnitsPair(parameter.Definition.ParameterType, parameter.Definition.UnitType);

            // When no unit pair is known, UT and DUT keep whatever default ParamInfo gives them.
            if (unitsPair != null)
            {
                tmpParam.UT = unitsPair.Ut;
                tmpParam.DUT = unitsPair.Dut;
            }

            // Element id values are shown by the name of the referenced element.
            if (parameter.StorageType == StorageType.ElementId)
            {
                tmpParam.ValueConverterFromApi = new ElementIdToElementNameConverter();
            }

            return tmpParam;
        }

        private BuiltInParameter GetXYZBiP(BuiltInCategory biC)
        {
            switch (biC)
            {
                case BuiltInCategory.OST_MechanicalEquipmentSet:
                    {
                        return BuiltInParameter.INVALID;
                    }

                case BuiltInCategory.INVALID:
                    {
                        return BuiltInParameter.INVALID;
                    }
            }

            return BuiltInParameter.INVALID;
        }

        #region some

        /// <summary>
        /// Decides whether the value is checked as a number stored as a string: known units,
        /// Length, Double storage, or one specific integer parameter type. API failures count as
        /// false.
        /// </summary>
        private bool IsParameterDoubleString(Parameter parameter)
        {
            // A null parameter gives false before any API access.
            if (parameter == null)
            {
                return false;
            }

            try
            {
                // The first try covers the unit lookup and the Length test. Any exception there
                // falls through to the storage type checks.
                UnitsProviderResult unitsPair = ParamInfosByElementsProviderUtils.GetUnitsPair(parameter.Definition.ParameterType, parameter.Definition.UnitType);

                if (unitsPair != null)
                {
                    return true;
                }
                else
                {
                    if (parameter.Definition.ParameterType == ParameterType.Length)
                    {
                        return true;
                    }
                }
            }
            catch
            {

            }
            try
            {
                StorageType st = parameter.StorageType;
                // Double storage always counts, even when no unit pair was found.
                if (st == StorageType.Double)
                {
                    return true;
                }

                if (st == StorageType.Integer)
                {
                    // Integer storage counts only for this one parameter type value. Any other
                    // integer parameter falls through to false.
                    if (parameter.Definition.ParameterType == unchecked((ParameterType)5001))
                    {
                        return true;
                    }
                }
            }
            catch { }

            // Reached for string and element id storage, for other integer parameters, and when
            // both tries threw.
            return false;
        }
        #endregion
    }
}
