/*
 * Maps Revit API enums to and from the labels and stored names used for them. One method sorts
 * data types into unit groups by matching their enum names against unit-type names, with keyword
 * rules as a fallback. Several others list data types, display units, parameter groups or
 * categories under their localized labels, sorted for display. Long switch tables turn stored
 * strings back into enum values or integer ids, and two GetUnitType overloads derive a unit type
 * from a data type or a display unit. No state is kept between calls, so the methods can be called
 * in any order. The only coupling is that group codes from StandartGroupeNames feed
 * GetParameterGroup, and category enum names from GetAllCategoryStandartName feed GetCategoryId.
 */
using Autodesk.Revit.DB;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraveNo.ElementUtils.RevitUnitUtils
{
    /// <summary>
    /// Static helpers that map between the Revit API enums for data types, unit types, display
    /// units, parameter groups and categories, and the names stored for them. The name-based
    /// lookups in the matching region are case-insensitive, and each one expects the exact spelling
    /// its switch lists.
    /// </summary>
    public class UnitTypeEnumerator
    {
        #region Создать ParamInWorking по утилите

        /// <summary>
        /// Грязный вариант, пока рекомендуется использовать вариант с перечислениями.
        /// </summary>
        public static Dictionary<UnitGroup, Dictionary<string, ParameterType>> GetGroupedParameterTypesByUnitGroup(Document doc)
        {
            // The outer key is the unit group and the inner key is the data type's localized
            // label. A group appears only after some data type lands in it. So a caller who
            // indexes a group that got no data types gets a KeyNotFoundException from the
            // dictionary indexer, and should use TryGetValue or ContainsKey instead.
            var unitGroupToParameterType = new Dictionary<UnitGroup, Dictionary<string, ParameterType>>();

            // The unit types come from a helper outside this class and are only read here, in the
            // order the helper gives. That order matters because the sort further down is stable:
            // two entries with equal labels stay in this input order, which can decide which unit
            // type a data type matches first.
            var unitTypes = ParameterUtils.GetUniyTypesList();

            // Each tuple holds the display label (Item1, the sort key), the unit type itself
            // (Item2), its unit group (Item3), and its enum name with the first segment dropped
            // and underscores removed (Item4). Item4 is the match key compared against data-type
            // enum names in the second phase.
            var unitGroups = new List<Tuple<string, UnitType, UnitGroup, string>>();
            // Each pass adds at most one tuple. The two branches of the inner try are exclusive,
            // and the inner catch runs only when the call that would have added a tuple failed
            // before adding it.
            foreach (var ut in unitTypes)
            {
                // The outer try covers the name splitting and joining. If anything there throws,
                // the unit type is dropped with no tuple at all. An API failure is different: the
                // inner catch still records it under Common.
                try
                {
                    // The unit-type enum name is split on '_', the first piece is dropped, and the
                    // rest is joined. For example, "UT_HVAC_Density" becomes "HVACDensity", which
                    // the data-type loop below can then match case-insensitively against
                    // ParameterType.HVACDensity.
                    // A name with no '_' gives an empty string, which matches no data type.
                    var utNameParts = ut.ToString().Split('_').ToList();
                    // Split always returns at least one element, even for a string with no
                    // separator, so RemoveAt(0) cannot throw. For "UT_Length" the list goes from
                    // ["UT", "Length"] to ["Length"], and the join below gives "Length".
                    utNameParts.RemoveAt(0);
                    var utNameFromParts = string.Empty;
                    // The remaining pieces are joined with no separator. For example,
                    // "UT_Electrical_Luminous_Flux" splits into UT, Electrical, Luminous and Flux,
                    // and joins to "ElectricalLuminousFlux". That is the same text
                    // ParameterType.ElectricalLuminousFlux gives from ToString, which is what lets
                    // the name match in the second phase succeed.
                    utNameParts.ForEach(x =>
                    {
                        utNameFromParts += x;
                    });
                    // The inner try separates an API failure, which still yields a Common entry
                    // through its catch, from a failure in the outer block, which yields no entry.
                    try
                    {
                        // UT_Undefined and UT_Custom go straight to Common without asking the API
                        // for a label or group. The enum name stands in as their display name.
                        if (ut == UnitType.UT_Undefined || ut == UnitType.UT_Custom)
                        {
                            // Here Item1, the sort key, is the raw enum text such as
                            // "UT_Undefined", while Item4 is "Undefined". These two entries
                            // therefore sort among the localized labels by their enum text rather
                            // than by any label.
                            unitGroups.Add(new Tuple<string, UnitType, UnitGroup, string>(ut.ToString(), ut, UnitGroup.Common, utNameFromParts));
                        }
                        else
                        {
                            // Either API call can throw for a unit type. The catch below still
                            // records the type under Common with its enum name, so it can take
                            // part in name matching.
                            var utName = LabelUtils.GetLabelFor(ut);
                            // Both API calls run before Add. If GetUnitGroup throws after
                            // GetLabelFor has succeeded, nothing has been added yet, and the catch
                            // below adds the single fallback entry. So the list never holds two
                            // tuples for one unit type.
                            unitGroups.Add(new Tuple<string, UnitType, UnitGroup, string>(utName, ut, UnitUtils.GetUnitGroup(ut), utNameFromParts));
                        }
                    }
                    catch
                    {
                        // Fallback entry: the group is Common and the label is the enum name. The
                        // unit type still takes part in name matching, but any data type it
                        // matches is filed under Common rather than under the group the API would
                        // have reported.
                        unitGroups.Add(new Tuple<string, UnitType, UnitGroup, string>(ut.ToString(), ut, UnitGroup.Common, utNameFromParts));
                        continue;
                    }
                }
                catch
                {
                    // Dropping the unit type here means that a data type which would have matched
                    // its name falls through to the keyword rules instead.
                    continue;
                }
            }
            // The list is sorted by label (current-culture string order). The match below takes
            // the first hit, so when two unit types reduce to the same joined name, the one whose
            // label sorts first decides the group.
            unitGroups = unitGroups.OrderBy(x => x.Item1).ToList();

            // Second phase. Each data type is classified against the sorted unit-type list built
            // above, which is only read from now on.
            var parameterTypes = ParameterUtils.GetParameterTypesList();
            // Each data type is added to at most one group, under its label. Excluded data types,
            // unlabeled ones and ones whose processing throws are left out of the result entirely.
            foreach (var pt in parameterTypes)
            {
                // Any exception in the loop body skips only the current data type, and the loop
                // carries on with the next one.
                try
                {
                    // These three data types never appear in the result. The same exclusion is
                    // repeated in the two enum-based methods below and should be kept in step with
                    // them.
                    switch (pt)
                    {
                        // Inside a switch nested in a foreach, continue applies to the loop, so
                        // each of these three cases skips the data type. The break in the default
                        // case only leaves the switch, and processing goes on.
                        case ParameterType.Invalid:
                            continue;
                        case ParameterType.FamilyType:
                            continue;
                        case ParameterType.LoadClassification:
                            continue;
                        default:
                            break;
                    }
                    // The enum name, for example "HVACDensity", is used both for unit-type
                    // matching and for the keyword tests. The label is used only as the dictionary
                    // key and for the HVAC test.
                    var keyName = pt.ToString();
                    // Starts empty but is always replaced before use. If the label call throws,
                    // the catch skips the data type rather than carry on with an empty key.
                    var valueName = string.Empty;
                    try
                    {
                        // The label becomes the dictionary key. A data type with no label is
                        // skipped entirely rather than keyed by its enum name.
                        valueName = LabelUtils.GetLabelFor(pt);
                    }
                    catch
                    {
                        continue;
                    }


                    // The match compares the enum names in lower case (ToLower,
                    // culture-sensitive), so "HVACDensity" and "hvacdensity" are treated as equal.
                    var unitGroup = unitGroups.FirstOrDefault(utWithGroup => utWithGroup.Item4.ToLower() == keyName.ToLower());

                    // FirstOrDefault returns null when no Item4 matches, because Tuple is a
                    // reference type. A null result sends the data type to the keyword rules in
                    // the else branch.
                    if (unitGroup != null)
                    {
                        // Item3 is the group the API reported for the unit type, or Common for the
                        // fallback entries. So a match against UT_Custom, UT_Undefined or a unit
                        // type whose lookup failed still lands the data type in Common.
                        var group = unitGroup.Item3;

                        // Groups are created only on first use, which is why the result never
                        // contains an empty inner dictionary.
                        if (!unitGroupToParameterType.ContainsKey(group))
                        {
                            unitGroupToParameterType.Add(group, new Dictionary<string, ParameterType>());
                        }
                        // Keys are labels, so a second data type with the same label in the same
                        // group is silently ignored.
                        if (!unitGroupToParameterType[group].ContainsKey(valueName))
                        {
                            // Add cannot throw on a duplicate key here because of the ContainsKey
                            // check just above it.
                            unitGroupToParameterType[group].Add(valueName, pt);
                        }
                    }
                    else
                    {
                        // No unit type matched by name, so the group is guessed from keywords.
                        // Each later test overrides the earlier ones. For example, a name
                        // containing both "Pipe" and "Electrical" ends up in Electrical. The HVAC
                        // test reads the localized label, while the rest read the enum name, so
                        // the HVAC test only fires where the label itself contains "HVAC".
                        var group = UnitGroup.Common;
                        // Unlike the enum-name tests below, this test runs on the label, so
                        // whether it fires can depend on the UI language. Contains is ordinal and
                        // case-sensitive, so a label with "Hvac" in mixed case does not count.
                        if (valueName.Contains("HVAC"))
                        {
                            group = UnitGroup.HVAC;
                        }
                        // Contains is ordinal and case-sensitive. For example, an unmatched enum
                        // name beginning "Piping" passes this test, while a name containing only a
                        // lowercase "pipe" would not.
                        if (pt.ToString().Contains("Pipe") || pt.ToString().Contains("Piping"))
                        {
                            group = UnitGroup.Piping;
                        }
                        // A name that passes this test is set to Structural even if the Piping
                        // test above already fired. For example, an unmatched name containing both
                        // "Pipe" and "Section" ends in Structural, unless the Electrical test
                        // below also fires.
                        if (pt.ToString().Contains("Reinforcement") || pt.ToString().Contains("Structural") || pt.ToString().Contains("Section"))
                        {
                            group = UnitGroup.Structural;
                        }
                        // Electrical is the last keyword test, so it wins over HVAC, Piping and
                        // Structural whenever the enum name contains "Electrical".
                        if (pt.ToString().Contains("Electrical"))
                        {
                            group = UnitGroup.Electrical;
                        }
                        // The explicit checks come last, so they win over every keyword rule
                        // above. The three raw values are compared as integers and are not named
                        // here.
                        if (pt == ParameterType.FixtureUnit)
                        {
                            // "FixtureUnit" contains none of the keywords. Without this line it
                            // would stay in Common unless its label happened to contain "HVAC".
                            // This line sets Piping regardless.
                            group = UnitGroup.Piping;
                        }
                        else if ((int)pt == 199 || (int)pt == 200 || (int)pt == 216)
                        {
                            // These raw integer comparisons apply to whichever data types carry
                            // those values. Each is forced into Structural over any keyword
                            // result.
                            group = UnitGroup.Structural;
                        }
                        else if (pt == ParameterType.NumberOfPoles)
                        {
                            // "NumberOfPoles" also contains no keyword, so it is placed in
                            // Electrical explicitly. The three explicit checks form one if/else
                            // chain, so at most one of them applies to a data type.
                            group = UnitGroup.Electrical;
                        }

                        // Uses the same lazy group creation and first-label-wins rule as the
                        // matched branch. A label already used in this group by an earlier data
                        // type keeps that earlier one, and this data type is dropped without
                        // notice.
                        if (!unitGroupToParameterType.ContainsKey(group))
                        {
                            unitGroupToParameterType.Add(group, new Dictionary<string, ParameterType>());
                        }
                        if (!unitGroupToParameterType[group].ContainsKey(valueName))
                        {
                            unitGroupToParameterType[group].Add(valueName, pt);
                        }
                    }
                }
                catch
                {
                    // The outer catch drops a data type whose processing fails. Nothing is logged
                    // or returned to say which ones were lost.
                    continue;
                }
            }

            // The dictionary is built fresh on each call. It may be empty if every label lookup
            // fails, but it is never null.
            return unitGroupToParameterType;
        }
        #endregion

        #region Создать ParamInWorking по перечислениям

        /// <summary>
        /// Returns every data type with a label as a (label, type) pair, sorted by label. Duplicate
        /// labels are kept as separate entries, unlike the dictionary variant below. The same three
        /// types are excluded as in the grouped variant.
        /// </summary>
        public static List<NameParameterType> GetParameterTypesAndNames()
        {
            // Entries are collected in the order the helper lists data types. That order survives
            // among equal labels after sorting, because OrderBy is a stable sort.
            var parameterTypesAndNames = new List<NameParameterType>();
            // The same helper feeds the grouped method and the dictionary method, so all three see
            // the same data types before their exclusions.
            var parameterTypes = ParameterUtils.GetParameterTypesList();
            foreach (var pt in parameterTypes)
            {
                try
                {
                    // These are the same three exclusions as in the grouped method. Here too,
                    // continue goes on to the next data type of the foreach, not out of the
                    // switch.
                    switch (pt)
                    {
                        case ParameterType.Invalid:
                            continue;
                        case ParameterType.FamilyType:
                            continue;
                        case ParameterType.LoadClassification:
                            continue;
                        default:
                            break;
                    }
                    var valueName = string.Empty;
                    // A data type whose label throws is left out instead of being listed under an
                    // empty or enum name.
                    try
                    {
                        // The label is fetched once and stored. Unlike the dictionary variant, no
                        // second call is made before adding.
                        valueName = LabelUtils.GetLabelFor(pt);
                    }
                    catch
                    {
                        continue;
                    }
                    // Added without any duplicate check. Two data types with the same label give
                    // two entries with an equal Name, which a list shown by name alone would
                    // display twice.
                    parameterTypesAndNames.Add(new NameParameterType(valueName, pt));
                }
                catch
                {
                    // Any other failure in the loop body lands here and skips just that data type.
                    continue;
                }
            }



            // The list is never null here, so the check only skips sorting an empty list. The
            // result is an empty list, never null.
            if (parameterTypesAndNames != null && parameterTypesAndNames.Count > 0)
            {
                // OrderBy on strings uses the current culture, so the order can change with the UI
                // language.
                parameterTypesAndNames = parameterTypesAndNames.OrderBy(x => x.Name)
                    .ToList();
            }


            // The caller gets a new list on every call, so changing it does not affect later
            // calls.
            return parameterTypesAndNames;

        }

        /// <summary>
        /// Maps label to data type. When two data types share a label, the one enumerated first
        /// wins. The returned order is by label.
        /// </summary>
        public static Dictionary<string, ParameterType> GetParameterTypesDictionary()
        {
            // Keys are labels and values are data types. The first data type enumerated for a
            // label keeps it, and later ones with the same label are dropped without trace.
            var parameterTypesDict = new Dictionary<string, ParameterType>();
            var parameterTypes = ParameterUtils.GetParameterTypesList();
            foreach (var pt in parameterTypes)
            {
                try
                {
                    switch (pt)
                    {
                        case ParameterType.Invalid:
                            continue;
                        case ParameterType.FamilyType:
                            continue;
                        case ParameterType.LoadClassification:
                            continue;
                        default:
                            break;
                    }
                    try
                    {
                        // The label is fetched twice. If either call throws, the data type is
                        // skipped, and nothing is added before the second call succeeds.
                        if (!parameterTypesDict.ContainsKey(LabelUtils.GetLabelFor(pt)))
                        {
                            // Example: if data types A and B share the label "X" and A is
                            // enumerated first, A is added, and B fails the ContainsKey check and
                            // is skipped. GetParameterTypesAndNames would list both, while this
                            // map holds only A.
                            parameterTypesDict.Add(LabelUtils.GetLabelFor(pt), pt);
                        }
                    }
                    catch
                    {
                        // A label call that throws, in the check or in the Add, ends up here.
                        // Nothing was added yet, so the data type is skipped cleanly.
                        continue;
                    }

                }
                catch
                {
                    continue;
                }
            }

            // The null test cannot fail, so for an empty map this only skips the sort. The keys
            // are already unique, so rebuilding with ToDictionary cannot throw on a duplicate key.
            if (parameterTypesDict != null && parameterTypesDict.Count > 0)
            {
                // The sorted order is carried by rebuilding the dictionary in sorted insertion
                // order. Callers that enumerate it depend on a freshly built dictionary listing
                // entries in insertion order.
                parameterTypesDict = parameterTypesDict.OrderBy(x => x.Key).ToDictionary(k => k.Key, v => v.Value);
            }
            // A new dictionary is returned on every call. It may be empty, but it is never null.
            return parameterTypesDict;

        }
        /// <summary>
        /// Maps a data type to its unit type. Non-measurable types (text, integer, URL, material,
        /// yes/no, family type and similar) return UT_Undefined, and so does any type not listed.
        /// So a UT_Undefined result does not tell an unlisted type apart from a unitless one.
        /// </summary>
        public static UnitType GetUnitType(ParameterType parameterType)
        {
            // A fixed switch with no API call. It cannot throw, and it gives the same answer
            // whatever the UI language.
            switch (parameterType)
            {
                // Text and Integer both give UT_Undefined here. GetParameterType maps "TEXT" and
                // "INTEGER" to these data types, so those names parse to a data type whose unit
                // type is UT_Undefined.
                case ParameterType.Text:
                    return UnitType.UT_Undefined;
                case ParameterType.Integer:
                    return UnitType.UT_Undefined;
                // Number maps to UT_Number rather than UT_Undefined, unlike Integer above. Code
                // that decides from this result whether to apply units treats the two differently.
                case ParameterType.Number:
                    return UnitType.UT_Number;
                case ParameterType.Length:
                    return UnitType.UT_Length;
                case ParameterType.Area:
                    return UnitType.UT_Area;
                case ParameterType.Volume:
                    return UnitType.UT_Volume;
                case ParameterType.Angle:
                    return UnitType.UT_Angle;
                case ParameterType.URL:
                    return UnitType.UT_Undefined;
                case ParameterType.Material:
                    return UnitType.UT_Undefined;
                case ParameterType.YesNo:
                    return UnitType.UT_Undefined;
                // The force cases follow one rule: Force gives UT_Force, LinearForce gives
                // UT_LinearForce, and so on. The names are equal once the UT_ prefix is dropped.
                case ParameterType.Force:
                    return UnitType.UT_Force;
                case ParameterType.LinearForce:
                    return UnitType.UT_LinearForce;
                case ParameterType.AreaForce:
                    return UnitType.UT_AreaForce;
                case ParameterType.Moment:
                    return UnitType.UT_Moment;
                // NumberOfPoles and FixtureUnit give UT_Undefined here, while the grouped method
                // forces them into Electrical and Piping. Their group placement does not come from
                // this table.
                case ParameterType.NumberOfPoles:
                    return UnitType.UT_Undefined;
                case ParameterType.FixtureUnit:
                    return UnitType.UT_Undefined;
                // FamilyType and LoadClassification have cases here even though the three listing
                // methods above exclude them, so a caller that holds one still gets a result.
                case ParameterType.FamilyType:
                    return UnitType.UT_Undefined;
                case ParameterType.LoadClassification:
                    return UnitType.UT_Undefined;
                // In the HVAC cases, the unit-type name is the data-type name with "UT_" in front
                // and underscores between some words. For HVACPowerDensity that is
                // UT_HVAC_Power_Density. Dropping "UT_" and the underscores gives back
                // "HVACPowerDensity", which is the rule the grouped method relies on.
                case ParameterType.HVACDensity:
                    return UnitType.UT_HVAC_Density;
                case ParameterType.HVACEnergy:
                    return UnitType.UT_HVAC_Energy;
                case ParameterType.HVACFriction:
                    return UnitType.UT_HVAC_Friction;
                case ParameterType.HVACPower:
                    return UnitType.UT_HVAC_Power;
                case ParameterType.HVACPowerDensity:
                    return UnitType.UT_HVAC_Power_Density;
                case ParameterType.HVACPressure:
                    return UnitType.UT_HVAC_Pressure;
                case ParameterType.HVACTemperature:
                    return UnitType.UT_HVAC_Temperature;
                case ParameterType.HVACVelocity:
                    return UnitType.UT_HVAC_Velocity;
                case ParameterType.HVACAirflow:
                    return UnitType.UT_HVAC_Airflow;
                // Some unit-type names join words without underscores, as in UT_HVAC_DuctSize.
                // After stripping, both forms reduce to "HVACDuctSize", so the grouped method's
                // match does not depend on where the underscores sit.
                case ParameterType.HVACDuctSize:
                    return UnitType.UT_HVAC_DuctSize;
                case ParameterType.HVACCrossSection:
                    return UnitType.UT_HVAC_CrossSection;
                case ParameterType.HVACHeatGain:
                    return UnitType.UT_HVAC_HeatGain;
                // Each electrical data type maps to the Electrical_ unit type with the same words.
                // GetUnitTypeFromFormatOptionsName reaches the same target from the upper-snake
                // form, for example "ELECTRICAL_CURRENT".
                case ParameterType.ElectricalCurrent:
                    return UnitType.UT_Electrical_Current;
                case ParameterType.ElectricalPotential:
                    return UnitType.UT_Electrical_Potential;
                case ParameterType.ElectricalFrequency:
                    return UnitType.UT_Electrical_Frequency;
                case ParameterType.ElectricalIlluminance:
                    return UnitType.UT_Electrical_Illuminance;
                case ParameterType.ElectricalLuminousFlux:
                    return UnitType.UT_Electrical_Luminous_Flux;
                case ParameterType.ElectricalPower:
                    return UnitType.UT_Electrical_Power;
                // Case order has no effect on the result. HVACRoughness appears among the
                // electrical cases and still maps to UT_HVAC_Roughness.
                case ParameterType.HVACRoughness:
                    return UnitType.UT_HVAC_Roughness;
                case ParameterType.ElectricalApparentPower:
                    return UnitType.UT_Electrical_Apparent_Power;
                case ParameterType.ElectricalPowerDensity:
                    return UnitType.UT_Electrical_Power_Density;
                // The piping data types map to UT_Piping_ unit types, with PipeSize going to
                // UT_PipeSize. In GetUnitType(string) the matching keys are "pipesize", without an
                // underscore, and "piping_density", with one.
                case ParameterType.PipingDensity:
                    return UnitType.UT_Piping_Density;
                case ParameterType.PipingFlow:
                    return UnitType.UT_Piping_Flow;
                case ParameterType.PipingFriction:
                    return UnitType.UT_Piping_Friction;
                case ParameterType.PipingPressure:
                    return UnitType.UT_Piping_Pressure;
                case ParameterType.PipingTemperature:
                    return UnitType.UT_Piping_Temperature;
                case ParameterType.PipingVelocity:
                    return UnitType.UT_Piping_Velocity;
                case ParameterType.PipingViscosity:
                    return UnitType.UT_Piping_Viscosity;
                case ParameterType.PipeSize:
                    return UnitType.UT_PipeSize;
                case ParameterType.PipingRoughness:
                    return UnitType.UT_Piping_Roughness;
                // Stress and UnitWeight map one to one by name. ThermalExpansion, next, differs
                // from its neighbours because its data-type and unit-type names use different
                // words.
                case ParameterType.Stress:
                    return UnitType.UT_Stress;
                case ParameterType.UnitWeight:
                    return UnitType.UT_UnitWeight;
                case ParameterType.ThermalExpansion:
                    // The unit-type member for thermal expansion carries the API's own spelling,
                    // UT_TemperalExp.
                    return UnitType.UT_TemperalExp;
                case ParameterType.LinearMoment:
                    return UnitType.UT_LinearMoment;
                // ForcePerLength and the related data types keep the same words in their unit-type
                // names. The string parsers reach the same targets through keys such as
                // "POINT_SPRING_COEFFICIENT".
                case ParameterType.ForcePerLength:
                    return UnitType.UT_ForcePerLength;
                case ParameterType.ForceLengthPerAngle:
                    return UnitType.UT_ForceLengthPerAngle;
                case ParameterType.LinearForcePerLength:
                    return UnitType.UT_LinearForcePerLength;
                case ParameterType.LinearForceLengthPerAngle:
                    return UnitType.UT_LinearForceLengthPerAngle;
                case ParameterType.AreaForcePerLength:
                    return UnitType.UT_AreaForcePerLength;
                case ParameterType.PipingVolume:
                    return UnitType.UT_Piping_Volume;
                case ParameterType.HVACViscosity:
                    return UnitType.UT_HVAC_Viscosity;
                case ParameterType.HVACCoefficientOfHeatTransfer:
                    return UnitType.UT_HVAC_CoefficientOfHeatTransfer;
                case ParameterType.HVACAirflowDensity:
                    return UnitType.UT_HVAC_Airflow_Density;
                // Slope, HVACSlope and PipingSlope map to three different unit types. So the unit
                // of a slope value depends on its data type, not just on the word Slope.
                case ParameterType.Slope:
                    return UnitType.UT_Slope;
                case ParameterType.HVACCoolingLoad:
                    return UnitType.UT_HVAC_Cooling_Load;
                case ParameterType.HVACCoolingLoadDividedByArea:
                    return UnitType.UT_HVAC_Cooling_Load_Divided_By_Area;
                case ParameterType.HVACCoolingLoadDividedByVolume:
                    return UnitType.UT_HVAC_Cooling_Load_Divided_By_Volume;
                case ParameterType.HVACHeatingLoad:
                    return UnitType.UT_HVAC_Heating_Load;
                case ParameterType.HVACHeatingLoadDividedByArea:
                    return UnitType.UT_HVAC_Heating_Load_Divided_By_Area;
                case ParameterType.HVACHeatingLoadDividedByVolume:
                    return UnitType.UT_HVAC_Heating_Load_Divided_By_Volume;
                case ParameterType.HVACAirflowDividedByVolume:
                    return UnitType.UT_HVAC_Airflow_Divided_By_Volume;
                case ParameterType.HVACAirflowDividedByCoolingLoad:
                    return UnitType.UT_HVAC_Airflow_Divided_By_Cooling_Load;
                case ParameterType.HVACAreaDividedByCoolingLoad:
                    return UnitType.UT_HVAC_Area_Divided_By_Cooling_Load;
                case ParameterType.WireSize:
                    return UnitType.UT_WireSize;
                case ParameterType.HVACSlope:
                    return UnitType.UT_HVAC_Slope;
                case ParameterType.PipingSlope:
                    return UnitType.UT_Piping_Slope;
                // Currency has its own unit type, UT_Currency. GetDisplayUnitType accepts
                // "CURRENCY" for the matching display unit.
                case ParameterType.Currency:
                    return UnitType.UT_Currency;
                case ParameterType.ElectricalEfficacy:
                    return UnitType.UT_Electrical_Efficacy;
                case ParameterType.ElectricalWattage:
                    return UnitType.UT_Electrical_Wattage;
                case ParameterType.ColorTemperature:
                    return UnitType.UT_Color_Temperature;
                case ParameterType.ElectricalLuminousIntensity:
                    return UnitType.UT_Electrical_Luminous_Intensity;
                case ParameterType.ElectricalLuminance:
                    return UnitType.UT_Electrical_Luminance;
                case ParameterType.HVACAreaDividedByHeatingLoad:
                    return UnitType.UT_HVAC_Area_Divided_By_Heating_Load;
                case ParameterType.HVACFactor:
                    return UnitType.UT_HVAC_Factor;
                case ParameterType.ElectricalTemperature:
                    return UnitType.UT_Electrical_Temperature;
                case ParameterType.ElectricalCableTraySize:
                    return UnitType.UT_Electrical_CableTraySize;
                case ParameterType.ElectricalConduitSize:
                    return UnitType.UT_Electrical_ConduitSize;
                // ReinforcementVolume and ReinforcementLength map to the Reinforcement_ unit
                // types. In the grouped method, their "Reinforcement" keyword would decide the
                // group only if the name match had failed.
                case ParameterType.ReinforcementVolume:
                    return UnitType.UT_Reinforcement_Volume;
                case ParameterType.ReinforcementLength:
                    return UnitType.UT_Reinforcement_Length;
                case ParameterType.ElectricalDemandFactor:
                    return UnitType.UT_Electrical_Demand_Factor;
                // UT_HVAC_ThermalConductivity is returned here but has no key in
                // GetUnitType(string) and is not in GetUnitTypeList. Its name therefore does not
                // parse back through those methods.
                case ParameterType.HVACThermalConductivity:
                    return UnitType.UT_HVAC_ThermalConductivity;
                // Any data type without its own case lands here and gives UT_Undefined, the same
                // as Text.
                default:
                    return UnitType.UT_Undefined;
            }
        }
        /// <summary>
        /// Finds the unit type whose valid display units include the given one. Unit types are
        /// tried in the order the API returns them, and the first hit wins. Any exception from the
        /// API is swallowed and gives UT_Undefined.
        /// </summary>
        public static UnitType GetUnitType(DisplayUnitType dut)
        {
            // The try wraps both the raw-value checks and the API loop. Any exception from the API
            // calls ends the search, and the method returns UT_Undefined.
            try
            {
                // These two raw values are answered directly, without querying the API: one with
                // UT_Custom and the other with UT_Undefined.
                if ((int)dut == -1)
                {
                    // Returned before any API call, so the loop below never sees this value.
                    return UnitType.UT_Custom;
                }
                if ((int)dut == -2)
                {
                    return UnitType.UT_Undefined;
                }

                // The valid unit types are fetched on every call. Nothing is cached, so repeated
                // calls repeat the whole scan.
                var uts = UnitUtils.GetValidUnitTypes();
                // A null or empty list of valid unit types falls through to UT_Undefined.
                if (!CollectionUtils.IsNullOrEmpty(uts))
                {
                    // The scan goes in API order and stops at the first unit type whose display
                    // units include dut. A display unit that no unit type lists makes the loop
                    // visit every unit type before it falls through.
                    foreach (var ut in uts)
                    {
                        // A null or empty list of display units for one unit type only skips that
                        // unit type, and the next one is tried.
                        var duts = UnitUtils.GetValidDisplayUnits(ut);
                        if (!CollectionUtils.IsNullOrEmpty(duts))
                        {
                            // Any compares enum values directly, so the match is exact. No label
                            // or name comparison is involved.
                            var exist = duts.Any(d => d == dut);
                            if (exist)
                            {
                                return ut;
                            }
                        }
                    }
                }
            }
            catch { }
            // Reached for an unmatched display unit, for an empty list of unit types, or after any
            // exception in the try.
            return UnitType.UT_Undefined;
        }
        /// <summary>
        /// Builds a map from each built-in parameter group's localized label to a lowercase key.
        /// Those keys are the spellings that GetParameterGroup accepts, so the two lists must stay
        /// in step. A group whose label throws is left out. If two groups share a label, the one
        /// added first keeps it.
        /// </summary>
        public static Dictionary<string, string> StandartGroupeNames()
        {

            // Keys are localized group labels and values are lowercase codes. Each code except
            // "other" is the group's enum name lowered, so Enum.ToString().ToLower() gives the
            // same code. The fixed order of the blocks below decides which group keeps a label
            // that two groups share.
            var groupNames = new Dictionary<string, string>();
            try
            {
                // Every block below follows the same pattern. The label is looked up twice, and a
                // failure in either call only drops that one group.
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS)))
                {
                    // Round-trip example: the label of PG_ANALYSIS_RESULTS maps to
                    // "pg_analysis_results", and GetParameterGroup with that code returns the
                    // value it lists for that key.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYSIS_RESULTS), "pg_analysis_results");
                }
            }
            catch { }
            // Each group has its own try, so a failed label for one group does not stop the groups
            // after it.
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYTICAL_ALIGNMENT)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYTICAL_ALIGNMENT), "pg_analytical_alignment");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYTICAL_MODEL)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ANALYTICAL_MODEL), "pg_analytical_model");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRAINTS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRAINTS), "pg_constraints");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRUCTION)))
                {
                    // PG_CONSTRUCTION and PG_CONSTRAINTS, just above, are separate groups with
                    // separate codes. Each resolves to its own case in GetParameterGroup.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_CONSTRUCTION), "pg_construction");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_DATA)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_DATA), "pg_data");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GEOMETRY)))
                {
                    // Block order only matters for label collisions. The final order of the map
                    // comes from the sort after all the blocks.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GEOMETRY), "pg_geometry");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_AELECTRICAL)))
                {
                    // PG_AELECTRICAL and PG_ELECTRICAL, further down, are separate entries with
                    // their own codes. If both had the same label, the one here would keep it
                    // because it is added first, and "pg_electrical" would be missing from the
                    // map.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_AELECTRICAL), "pg_aelectrical");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING), "pg_electrical_circuiting");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING), "pg_electrical_lighting");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LOADS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL_LOADS), "pg_electrical_loads");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ELECTRICAL), "pg_electrical");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ENERGY_ANALYSIS)))
                {
                    // GetParameterGroup also accepts longer energy-analysis codes such as
                    // "pg_energy_analysis_conceptual_model". This map never produces them, only
                    // "pg_energy_analysis".
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ENERGY_ANALYSIS), "pg_energy_analysis");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_FIRE_PROTECTION)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_FIRE_PROTECTION), "pg_fire_protection");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GENERAL)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GENERAL), "pg_general");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GRAPHICS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GRAPHICS), "pg_graphics");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GREEN_BUILDING)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_GREEN_BUILDING), "pg_green_building");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IDENTITY_DATA)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IDENTITY_DATA), "pg_identity_data");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IFC)))
                {
                    // The code "pg_ifc" is short, but it is still the lowered enum name, and it
                    // has its own case in GetParameterGroup.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_IFC), "pg_ifc");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_REBAR_SYSTEM_LAYERS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_REBAR_SYSTEM_LAYERS), "pg_rebar_system_layers");
                }

            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MATERIALS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MATERIALS), "pg_materials");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MECHANICAL)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MECHANICAL), "pg_mechanical");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW)))
                {
                    // The mechanical airflow and loads groups follow PG_MECHANICAL. Each gets a
                    // separate entry as long as its label differs from the ones already added.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW), "pg_mechanical_airflow");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MECHANICAL_LOADS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_MECHANICAL_LOADS), "pg_mechanical_loads");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ADSK_MODEL_PROPERTIES)))
                {
                    // "pg_adsk_model_properties" follows the same lowered-enum-name rule as the
                    // other codes, and GetParameterGroup has a case for it.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_ADSK_MODEL_PROPERTIES), "pg_adsk_model_properties");
                }
            }
            catch { }
            try
            {
                // The INVALID group is stored under the key "other", which GetParameterGroup does
                // not recognize. Resolving it there gives null.
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.INVALID)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.INVALID), "other");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_OVERALL_LEGEND)))
                {
                    // This group is added after INVALID. If its label equalled INVALID's, it would
                    // be dropped and the label would keep the code "other".
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_OVERALL_LEGEND), "pg_overall_legend");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_PHASING)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_PHASING), "pg_phasing");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_LIGHT_PHOTOMETRICS)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_LIGHT_PHOTOMETRICS), "pg_light_photometrics");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_PLUMBING)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_PLUMBING), "pg_plumbing");
                }
            }

            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_REBAR_ARRAY)))
                {
                    // Rebar array and rebar system layers are separate groups with separate codes,
                    // each accepted by GetParameterGroup.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_REBAR_ARRAY), "pg_rebar_array");
                }
            }

            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_SLAB_SHAPE_EDIT)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_SLAB_SHAPE_EDIT), "pg_slab_shape_edit");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_STRUCTURAL)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_STRUCTURAL), "pg_structural");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS)))
                {
                    // PG_STRUCTURAL_ANALYSIS comes after PG_STRUCTURAL, so it loses the label to
                    // PG_STRUCTURAL if the two labels are the same.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS), "pg_structural_analysis");
                }
            }

            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_TEXT)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_TEXT), "pg_text");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_TITLE)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_TITLE), "pg_title");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_VISIBILITY)))
                {
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_VISIBILITY), "pg_visibility");
                }
            }
            catch { }
            try
            {
                if (!groupNames.ContainsKey(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_SEGMENTS_FITTINGS)))
                {
                    // This group is added last, so it loses any label collision with an earlier
                    // group. After the sort, its position depends only on its label.
                    groupNames.Add(LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_SEGMENTS_FITTINGS), "pg_segments_fittings");
                }
            }

            catch { }

            // The null test cannot fail. An empty map, which results if every label lookup fails,
            // is returned without sorting.
            if (groupNames != null && groupNames.Count > 0)
            {
                // If the sort throws, the catch keeps the map already built, in block order, so
                // the caller still gets every group whose label was found.
                try
                {

                    // The natural-order comparer sorts labels with embedded numbers by value
                    // rather than character by character. If sorting throws, the map keeps
                    // insertion order.
                    groupNames = groupNames.OrderBy(x => x.Key, new AlphanumComparatorIvariantCultureInfo<string>()).ToDictionary(x => x.Key, y => y.Value);
                }
                catch
                {
                }
            }

            // A new dictionary is returned on each call. The keys are localized labels, so keys
            // built under one UI language need not match keys built under another.
            return groupNames;
        }

        /// <summary>
        /// Maps each category's localized name, as present in this document, to its BuiltInCategory
        /// enum name. Enum values the document has no category for, or that throw on lookup, are
        /// skipped. When two enum values resolve to categories with the same name, the first
        /// enumerated keeps the entry. The values pass through ToLower in GetCategoryId, so they
        /// round-trip through that method.
        /// </summary>
        public static Dictionary<string, string> GetAllCategoryStandartName(Document doc)
        {
            // doc is read only for its category collection. A null doc throws here, outside any
            // try.
            var catss = doc.Settings.Categories;
            Dictionary<string, string> categoryNames = new Dictionary<string, string>();
            // Every BuiltInCategory value is asked about in turn, so the number of lookups grows
            // with the size of the enum, not with the number of categories in the document.
            foreach (var bic in System.Enum.GetValues(typeof(BuiltInCategory)))
            {
                try
                {
                    // get_Item can throw for some enum values. The catch below skips those values,
                    // so one bad value does not abort the whole scan.
                    var cat = catss.get_Item((BuiltInCategory)bic);
                    // A null result means the document has no category for this value. It is
                    // skipped, just like a value whose lookup throws.
                    if (cat != null)
                    {
                        if (!categoryNames.ContainsKey(cat.Name))
                        {
                            // bic.ToString() is the enum name, for example "OST_Walls".
                            // GetCategoryId lowers it to "ost_walls" and returns the listed value.
                            // The localized category name is only the key here, and GetCategoryId
                            // does not accept it.
                            categoryNames.Add(cat.Name, bic.ToString());
                        }
                    }

                }
                catch (System.Exception)
                {
                    // Any exception skips only this enum value, and the scan goes on.
                    continue;
                }

            }
            // Sorted by localized name with the current culture. The order relies on the rebuilt
            // dictionary enumerating in insertion order.
            categoryNames = categoryNames.OrderBy(kv => kv.Key).ToDictionary(k => k.Key, k => k.Value);
            // The keys were unique before sorting, so the ToDictionary rebuild cannot throw on a
            // duplicate key. The result may be empty, but it is never null.
            return categoryNames;
        }
        #region по соответствию
        /// <summary>
        /// Turns a stored group key (any case) into the integer value of its built-in parameter
        /// group, boxed as an int. It returns null for an unknown key, so callers must check for
        /// null before casting. A null argument throws on ToLower. The keys match the values
        /// produced by StandartGroupeNames.
        /// </summary>
        public static object GetParameterGroup(string parameterGroup)
        {
            // ToLower makes the match case-insensitive: "PG_DATA", "Pg_Data" and "pg_data" all
            // return the pg_data value. No trimming is done, so a key with a leading or trailing
            // space falls to default and returns null.
            switch (parameterGroup.ToLower())
            {
                // The result is a boxed int. (int)result unboxes it, but (long)result throws
                // InvalidCastException, because unboxing needs the exact type.
                case "pg_analytical_properties":
                    return -5000192;
                case "pg_analytical_alignment":
                    return -5000191;
                case "pg_systemtype_risedrop":
                    return -5000190;
                // Keys such as "pg_lining" or "pg_insulation" are never produced by
                // StandartGroupeNames. They resolve only when the stored key came from somewhere
                // else.
                case "pg_lining":
                    return -5000189;
                case "pg_insulation":
                    return -5000188;
                case "pg_overall_legend":
                    return -5000187;
                case "pg_visibility":
                    return -5000186;
                case "pg_support":
                    return -5000185;
                case "pg_railing_system_segment_v_grid":
                    return -5000184;
                case "pg_railing_system_segment_u_grid":
                    return -5000183;
                case "pg_railing_system_segment_posts":
                    return -5000182;
                case "pg_railing_system_segment_pattern_remainder":
                    return -5000181;
                case "pg_railing_system_segment_pattern_repeat":
                    return -5000180;
                case "pg_railing_system_family_segment_pattern":
                    return -5000179;
                case "pg_railing_system_family_handrails":
                    return -5000178;
                case "pg_railing_system_family_top_rail":
                    return -5000177;
                case "pg_conceptual_energy_data_building_services":
                    return -5000176;
                // "pg_data" is one of the codes StandartGroupeNames produces, so a label taken
                // through that map and back lands here.
                case "pg_data":
                    return -5000175;
                case "pg_electrical_circuiting":
                    return -5000174;
                case "pg_general":
                    return -5000173;
                case "pg_flexible":
                    return -5000172;
                case "pg_energy_analysis_conceptual_model":
                    return -5000171;
                case "pg_energy_analysis_detailed_model":
                    return -5000170;
                case "pg_energy_analysis_detailed_and_conceptual_models":
                    return -5000169;
                case "pg_fitting":
                    return -5000168;
                case "pg_conceptual_energy_data":
                    return -5000167;
                case "pg_area":
                    return -5000166;
                case "pg_adsk_model_properties":
                    return -5000165;
                case "pg_pattern_grid_v":
                    return -5000164;
                case "pg_pattern_grid_u":
                    return -5000163;
                case "pg_display":
                    return -5000162;
                case "pg_analysis_results":
                    return -5000161;
                case "pg_slab_shape_edit":
                    return -5000160;
                case "pg_light_photometrics":
                    return -5000159;
                case "pg_pattern_application":
                    return -5000158;
                case "pg_green_building":
                    return -5000157;
                case "pg_profile_2":
                    return -5000156;
                case "pg_profile_1":
                    return -5000155;
                case "pg_profile":
                    return -5000154;
                case "pg_truss_family_bottom_chord":
                    return -5000153;
                case "pg_truss_family_top_chord":
                    return -5000152;
                case "pg_truss_family_diag_web":
                    return -5000151;
                case "pg_truss_family_vert_web":
                    return -5000150;
                case "pg_title":
                    return -5000149;
                case "pg_fire_protection":
                    return -5000148;
                case "pg_rotation_about":
                    return -5000147;
                case "pg_translation_in":
                    return -5000146;
                case "pg_analytical_model":
                    return -5000145;
                case "pg_rebar_array":
                    return -5000144;
                case "pg_rebar_system_layers":
                    return -5000143;
                case "pg_orientation":
                    return -5000142;
                case "pg_pattern_grid":
                    return -5000141;
                case "pg_pattern_mullion_2":
                    return -5000140;
                case "pg_pattern_mullion_horiz":
                    return -5000139;
                case "pg_pattern_mullion_1":
                    return -5000138;
                case "pg_pattern_mullion_vert":
                    return -5000137;
                case "pg_pattern_grid_2":
                    return -5000136;
                case "pg_pattern_grid_horiz":
                    return -5000135;
                case "pg_pattern_grid_1":
                    return -5000134;
                case "pg_pattern_grid_vert":
                    return -5000133;
                case "pg_ifc":
                    return -5000131;
                // "pg_aelectrical" and "pg_electrical", below, are distinct keys with distinct
                // values. Neither is another spelling of the other.
                case "pg_aelectrical":
                    return -5000130;
                case "pg_energy_analysis":
                    return -5000129;
                case "pg_structural_analysis":
                    return -5000128;
                case "pg_mechanical_airflow":
                    return -5000127;
                case "pg_mechanical_loads":
                    return -5000126;
                case "pg_electrical_loads":
                    return -5000125;
                case "pg_electrical_lighting":
                    return -5000124;
                case "pg_text":
                    return -5000123;
                case "pg_view_camera":
                    return -5000122;
                case "pg_view_extents":
                    return -5000121;
                case "pg_pattern":
                    return -5000120;
                case "pg_constraints":
                    return -5000119;
                case "pg_phasing":
                    return -5000114;
                case "pg_mechanical":
                    return -5000113;
                case "pg_structural":
                    return -5000112;
                case "pg_plumbing":
                    return -5000111;
                case "pg_electrical":
                    return -5000110;
                case "pg_stair_stringers":
                    return -5000109;
                case "pg_stair_risers":
                    return -5000108;
                case "pg_stair_treads":
                    return -5000107;
                case "pg_materials":
                    return -5000105;
                case "pg_graphics":
                    return -5000104;
                case "pg_construction":
                    return -5000103;
                case "pg_geometry":
                    return -5000101;
                case "pg_identity_data":
                    return -5000100;
                // Case order does not affect matching, so this key resolves the same no matter
                // where it sits in the switch.
                case "pg_segments_fittings":
                    return -5000205;
                // Unknown keys, including "other" from StandartGroupeNames, return null. A caller
                // that unboxes with (int) without checking gets a NullReferenceException.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Turns a BuiltInCategory enum name (any case) into its integer value, boxed as an int, or
        /// null if the name is not listed. A null argument throws on ToLower. Names produced by
        /// GetAllCategoryStandartName are enum names, so they match these lowercase cases once
        /// lowered.
        /// </summary>
        public static object GetCategoryId(string categoryEnumName)
        {

            // The input is lowered and matched exactly. Enum names such as "OST_Walls" match, but
            // localized names such as "Walls" do not, and neither does a name with surrounding
            // spaces.
            switch (categoryEnumName.ToLower())
            {
                // Several names appear both with an "_obsolete_idinwrongrange" suffix and without
                // it (for example stackedwalls, mass, wallrefplanes). Each spelling returns its
                // own listed value, so the suffix must be kept exactly as stored.
                case "ost_stackedwalls_obsolete_idinwrongrange":
                    return -20034100;
                case "ost_masstags_obsolete_idinwrongrange":
                    return -20034005;
                case "ost_masssurface_obsolete_idinwrongrange":
                    return -20034004;
                case "ost_massfloor_obsolete_idinwrongrange":
                    return -20034003;
                case "ost_mass_obsolete_idinwrongrange":
                    return -20034000;
                case "ost_wallrefplanes_obsolete_idinwrongrange":
                    return -20000896;
                case "ost_sticksymbols_obsolete_idinwrongrange":
                    return -20000828;
                case "ost_removedgridseg_obsolete_idinwrongrange":
                    return -20000827;
                // The result is a boxed int, like GetParameterGroup's. It must be checked for null
                // and unboxed as int.
                case "ost_pointclouds":
                    return -2010001;
                case "ost_foundationslabanalyticaltags":
                    return -2009656;
                case "ost_wallfoundationanalyticaltags":
                    return -2009655;
                case "ost_isolatedfoundationanalyticaltags":
                    return -2009654;
                case "ost_wallanalyticaltags":
                    return -2009653;
                case "ost_flooranalyticaltags":
                    return -2009652;
                case "ost_columnanalyticaltags":
                    return -2009651;
                case "ost_braceanalyticaltags":
                    return -2009650;
                case "ost_beamanalyticaltags":
                    return -2009649;
                // Names with suffixes such as _lines, _planes or _points are separate keys from
                // their base name "ost_analyticalnodes", and each returns its own value.
                case "ost_analyticalnodes_lines":
                    return -2009648;
                case "ost_analyticalnodes_planes":
                    return -2009647;
                case "ost_analyticalnodes_points":
                    return -2009646;
                case "ost_analyticalnodes":
                    return -2009645;
                case "ost_rigidlinksanalytical":
                    return -2009644;
                case "ost_foundationslabanalytical":
                    return -2009643;
                case "ost_wallfoundationanalytical":
                    return -2009642;
                case "ost_isolatedfoundationanalytical":
                    return -2009641;
                case "ost_wallanalytical":
                    return -2009640;
                case "ost_flooranalytical":
                    return -2009639;
                case "ost_columnendsegment":
                    return -2009638;
                case "ost_columnstartsegment":
                    return -2009637;
                case "ost_columnanalytical":
                    return -2009636;
                case "ost_braceendsegment":
                    return -2009635;
                case "ost_bracestartsegment":
                    return -2009634;
                case "ost_braceanalytical":
                    return -2009633;
                case "ost_beamendsegment":
                    return -2009632;
                case "ost_beamstartsegment":
                    return -2009631;
                case "ost_beamanalytical":
                    return -2009630;
                case "ost_compasssecondarymonth":
                    return -2009624;
                case "ost_compassprimarymonth":
                    return -2009623;
                case "ost_compasssectionfilled":
                    return -2009622;
                case "ost_lightline":
                    return -2009621;
                case "ost_multisurface":
                    return -2009620;
                case "ost_sunsurface":
                    return -2009619;
                case "ost_analemma":
                    return -2009618;
                case "ost_sunsettext":
                    return -2009617;
                case "ost_compasssection":
                    return -2009616;
                case "ost_compassouter":
                    return -2009615;
                case "ost_sunrisetext":
                    return -2009614;
                case "ost_compassinner":
                    return -2009613;
                case "ost_sunpath2":
                    return -2009612;
                case "ost_sunpath1":
                    return -2009611;
                case "ost_sun":
                    return -2009610;
                case "ost_sunstudy":
                    return -2009609;
                case "ost_structuraltrusssticksymbols":
                    return -2009608;
                case "ost_structuraltrusshiddenlines":
                    return -2009607;
                case "ost_trusschord":
                    return -2009606;
                case "ost_trussweb":
                    return -2009605;
                case "ost_trussbottomchordcurve":
                    return -2009604;
                case "ost_trusstopchordcurve":
                    return -2009603;
                case "ost_trussvertwebcurve":
                    return -2009602;
                case "ost_trussdiagwebcurve":
                    return -2009601;
                // "ost_truss" and the longer truss curve names above are distinct keys. Matching
                // uses the whole string, so a prefix never matches on its own.
                case "ost_truss":
                    return -2009600;
                case "ost_ost_railingsystemtransitionhiddenlines":
                    return -2009549;
                case "ost_railingsystemterminationhiddenlines":
                    return -2009548;
                case "ost_railingsystemrailhiddenlines":
                    return -2009547;
                case "ost_railingsystemtoprailhiddenlines":
                    return -2009546;
                case "ost_railingsystemhandrailbrackethiddenlines":
                    return -2009545;
                case "ost_railingsystemhandrailhiddenlines":
                    return -2009544;
                case "ost_railingsystempanelbrackethiddenlines":
                    return -2009543;
                case "ost_railingsystempanelhiddenlines":
                    return -2009542;
                case "ost_railingsystembalusterhiddenlines":
                    return -2009541;
                case "ost_railingsystemposthiddenlines":
                    return -2009540;
                case "ost_railingsystemsegmenthiddenlines":
                    return -2009539;
                case "ost_railingsystemhiddenlines":
                    return -2009538;
                case "ost_stairstringer2012hiddenlines":
                    return -2009537;
                case "ost_stairtread2012hiddenlines":
                    return -2009536;
                case "ost_stairlanding2012hiddenlines":
                    return -2009535;
                case "ost_stairrun2012hiddenlines":
                    return -2009534;
                case "ost_stairs2012hiddenlines":
                    return -2009533;
                case "ost_masshiddenlines":
                    return -2009532;
                case "ost_curtasystemhiddenlines":
                    return -2009531;
                case "ost_obsolete_elemarrayhiddenlines":
                    return -2009530;
                case "ost_entouragehiddenlines":
                    return -2009529;
                case "ost_plantinghiddenlines":
                    return -2009528;
                case "ost_specialityequipmenthiddenlines":
                    return -2009527;
                case "ost_topographyhiddenlines":
                    return -2009526;
                case "ost_structuralframingsystemhiddenlines":
                    return -2009525;
                case "ost_sitehiddenlines":
                    return -2009524;
                case "ost_roadshiddenlines":
                    return -2009523;
                case "ost_parkinghiddenlines":
                    return -2009522;
                case "ost_plumbingfixtureshiddenlines":
                    return -2009521;
                case "ost_mechanicalequipmenthiddenlines":
                    return -2009520;
                case "ost_lightingfixtureshiddenlines":
                    return -2009519;
                case "ost_furnituresystemshiddenlines":
                    return -2009518;
                case "ost_electricalfixtureshiddenlines":
                    return -2009517;
                case "ost_electricalequipmenthiddenlines":
                    return -2009516;
                case "ost_caseworkhiddenlines":
                    return -2009515;
                case "ost_detailcomponentshiddenlines":
                    return -2009514;
                case "ost_shaftopeninghiddenlines":
                    return -2009513;
                case "ost_genericmodelhiddenlines":
                    return -2009512;
                case "ost_curtainwallmullionshiddenlines":
                    return -2009511;
                case "ost_curtainwallpanelshiddenlines":
                    return -2009510;
                case "ost_rampshiddenlines":
                    return -2009509;
                case "ost_stairsrailinghiddenlines":
                    return -2009508;
                case "ost_stairshiddenlines":
                    return -2009507;
                case "ost_columnshiddenlines":
                    return -2009506;
                case "ost_furniturehiddenlines":
                    return -2009505;
                case "ost_lineshiddenlines":
                    return -2009504;
                case "ost_ceilingshiddenlines":
                    return -2009503;
                case "ost_roofshiddenlines":
                    return -2009502;
                case "ost_doorshiddenlines":
                    return -2009501;
                case "ost_windowshiddenlines":
                    return -2009500;
                case "ost_structconnectiontags":
                    return -2009040;
                case "ost_structweldlines":
                    return -2009031;
                case "ost_structconnections":
                    return -2009030;
                case "ost_rebarsettoggle":
                    return -2009025;
                case "ost_areareintags":
                    return -2009021;
                case "ost_rebartags":
                    return -2009020;
                case "ost_rebarcover":
                    return -2009015;
                case "ost_covertype":
                    return -2009014;
                case "ost_rebarshape":
                    return -2009013;
                case "ost_pathreinboundary":
                    return -2009012;
                case "ost_pathreintags":
                    return -2009011;
                case "ost_pathreinspansymbol":
                    return -2009010;
                case "ost_pathrein":
                    return -2009009;
                case "ost_cage":
                    return -2009008;
                case "ost_areareinxvisibility":
                    return -2009007;
                case "ost_areareinboundary":
                    return -2009006;
                case "ost_areareinspansymbol":
                    return -2009005;
                case "ost_areareinsketchoverride":
                    return -2009004;
                case "ost_arearein":
                    return -2009003;
                case "ost_rebarlines":
                    return -2009002;
                case "ost_rebarsketchlines":
                    return -2009001;
                // "ost_rebar" matches only that exact string. Longer names that start with it,
                // such as "ost_rebartags", have their own cases.
                case "ost_rebar":
                    return -2009000;
                case "ost_graphicalwarning_openconnector":
                    return -2008162;
                case "ost_placeholderpipes":
                    return -2008161;
                case "ost_placeholderducts":
                    return -2008160;
                case "ost_pipingsystem_reference_visibility":
                    return -2008159;
                case "ost_pipingsystem_reference":
                    return -2008158;
                case "ost_ductsystem_reference_visibility":
                    return -2008157;
                case "ost_ductsystem_reference":
                    return -2008156;
                case "ost_pipeinsulationstags":
                    return -2008155;
                case "ost_ductliningstags":
                    return -2008154;
                case "ost_ductinsulationstags":
                    return -2008153;
                case "ost_electricalinternalcircuits":
                    return -2008152;
                case "ost_panelschedulegraphics":
                    return -2008151;
                case "ost_cabletrayrun":
                    return -2008150;
                case "ost_conduitrun":
                    return -2008149;
                case "ost_paramelemelectricalloadclassification":
                    return -2008148;
                case "ost_datapanelscheduletemplates":
                    return -2008147;
                case "ost_switchboardscheduletemplates":
                    return -2008146;
                case "ost_branchpanelscheduletemplates":
                    return -2008145;
                case "ost_conduitstandards":
                    return -2008144;
                case "ost_electricalloadclassifications":
                    return -2008143;
                case "ost_electricaldemandfactordefinitions":
                    return -2008142;
                case "ost_conduitfittingcenterline":
                    return -2008141;
                case "ost_cabletrayfittingcenterline":
                    return -2008140;
                case "ost_conduitcenterline":
                    return -2008139;
                case "ost_conduitdrop":
                    return -2008138;
                case "ost_conduitrisedrop":
                    return -2008137;
                case "ost_cabletraycenterline":
                    return -2008136;
                case "ost_cabletraydrop":
                    return -2008135;
                case "ost_cabletrayrisedrop":
                    return -2008134;
                case "ost_conduittags":
                    return -2008133;
                // "ost_conduit", "ost_conduittags", "ost_conduitfitting" and the like each resolve
                // separately. An element category and its tag category never share a key.
                case "ost_conduit":
                    return -2008132;
                case "ost_cabletraytags":
                    return -2008131;
                case "ost_cabletray":
                    return -2008130;
                case "ost_conduitfittingtags":
                    return -2008129;
                case "ost_conduitfitting":
                    return -2008128;
                case "ost_cabletrayfittingtags":
                    return -2008127;
                case "ost_cabletrayfitting":
                    return -2008126;
                case "ost_ductlinings":
                    return -2008124;
                case "ost_ductinsulations":
                    return -2008123;
                case "ost_pipeinsulations":
                    return -2008122;
                case "ost_hvac_load_schedules":
                    return -2008121;
                case "ost_hvac_load_building_types":
                    return -2008120;
                case "ost_hvac_load_space_types":
                    return -2008119;
                case "ost_hvac_zones_reference_visibility":
                    return -2008118;
                case "ost_hvac_zones_interiorfill_visibility":
                    return -2008117;
                case "ost_hvac_zones_colorfill":
                    return -2008116;
                case "ost_zonetags":
                    return -2008115;
                case "ost_layoutpath_bases":
                    return -2008114;
                case "ost_wiretemperatureratings":
                    return -2008113;
                case "ost_wireinsulations":
                    return -2008112;
                case "ost_wirematerials":
                    return -2008111;
                case "ost_hvac_zones_reference":
                    return -2008110;
                case "ost_hvac_zones_interiorfill":
                    return -2008109;
                case "ost_hvac_zones_boundary":
                    return -2008108;
                case "ost_hvac_zones":
                    return -2008107;
                case "ost_fluids":
                    return -2008106;
                case "ost_pipeschedules":
                    return -2008105;
                case "ost_pipematerials":
                    return -2008104;
                case "ost_pipeconnections":
                    return -2008103;
                case "ost_eaconstructions":
                    return -2008102;
                case "ost_switchsystem":
                    return -2008101;
                case "ost_sprinklertags":
                    return -2008100;
                case "ost_sprinklers":
                    return -2008099;
                case "ost_routecurvebranch":
                    return -2008098;
                case "ost_routecurvemain":
                    return -2008097;
                case "ost_routecurve":
                    return -2008096;
                case "ost_gbxml_opening":
                    return -2008095;
                case "ost_gbxml_stype_underground":
                    return -2008094;
                case "ost_gbxml_stype_shade":
                    return -2008093;
                case "ost_gbxml_stype_exterior":
                    return -2008092;
                case "ost_gbxml_stype_interior":
                    return -2008091;
                case "ost_gbxmlfaces":
                    return -2008090;
                case "ost_wirehomerunarrows":
                    return -2008089;
                case "ost_lightingdevicetags":
                    return -2008088;
                case "ost_lightingdevices":
                    return -2008087;
                case "ost_firealarmdevicetags":
                    return -2008086;
                case "ost_firealarmdevices":
                    return -2008085;
                case "ost_datadevicetags":
                    return -2008084;
                case "ost_datadevices":
                    return -2008083;
                case "ost_communicationdevicetags":
                    return -2008082;
                case "ost_communicationdevices":
                    return -2008081;
                case "ost_securitydevicetags":
                    return -2008080;
                case "ost_securitydevices":
                    return -2008079;
                case "ost_nursecalldevicetags":
                    return -2008078;
                case "ost_nursecalldevices":
                    return -2008077;
                case "ost_telephonedevicetags":
                    return -2008076;
                case "ost_telephonedevices":
                    return -2008075;
                case "ost_wiretickmarks":
                    return -2008074;
                case "ost_pipefittinginsulation":
                    return -2008073;
                case "ost_pipefittingcenterline":
                    return -2008072;
                case "ost_flexpipecurvesinsulation":
                    return -2008071;
                case "ost_pipecurvesinsulation":
                    return -2008070;
                case "ost_pipecurvesdrop":
                    return -2008069;
                case "ost_ductfittinglining":
                    return -2008068;
                case "ost_ductfittinginsulation":
                    return -2008067;
                case "ost_ductfittingcenterline":
                    return -2008066;
                case "ost_flexductcurvesinsulation":
                    return -2008065;
                case "ost_ductcurveslining":
                    return -2008064;
                case "ost_ductcurvesinsulation":
                    return -2008063;
                case "ost_ductcurvesdrop":
                    return -2008062;
                case "ost_ductfittingtags":
                    return -2008061;
                case "ost_pipefittingtags":
                    return -2008060;
                case "ost_pipecolorfills":
                    return -2008059;
                case "ost_pipecolorfilllegends":
                    return -2008058;
                case "ost_wiretags":
                    return -2008057;
                case "ost_pipeaccessorytags":
                    return -2008056;
                case "ost_pipeaccessory":
                    return -2008055;
                case "ost_pipecurvesrisedrop":
                    return -2008054;
                case "ost_flexpipecurvespattern":
                    return -2008053;
                case "ost_flexpipecurvescontour":
                    return -2008052;
                case "ost_flexpipecurvescenterline":
                    return -2008051;
                case "ost_flexpipecurves":
                    return -2008050;
                case "ost_pipefitting":
                    return -2008049;
                case "ost_flexpipetags":
                    return -2008048;
                case "ost_pipetags":
                    return -2008047;
                case "ost_pipecurvescontour":
                    return -2008046;
                case "ost_pipecurvescenterline":
                    return -2008045;
                // Pipe curves and their centerline and contour names are separate keys. The same
                // holds for the duct-curve names further down.
                case "ost_pipecurves":
                    return -2008044;
                case "ost_pipingsystem":
                    return -2008043;
                case "ost_electricaldemandfactor":
                    return -2008042;
                case "ost_elecdistributionsys":
                    return -2008041;
                case "ost_electricalvoltage":
                    return -2008040;
                case "ost_wire":
                    return -2008039;
                case "ost_electricalcircuittags":
                    return -2008038;
                case "ost_electricalcircuit":
                    return -2008037;
                case "ost_ductcurvesrisedrop":
                    return -2008036;
                case "ost_flexductcurvespattern":
                    return -2008023;
                case "ost_flexductcurvescontour":
                    return -2008022;
                case "ost_flexductcurvescenterline":
                    return -2008021;
                case "ost_flexductcurves":
                    return -2008020;
                case "ost_ductaccessorytags":
                    return -2008017;
                case "ost_ductaccessory":
                    return -2008016;
                case "ost_ductsystem":
                    return -2008015;
                case "ost_ductterminaltags":
                    return -2008014;
                case "ost_ductterminal":
                    return -2008013;
                case "ost_ductfitting":
                    return -2008010;
                case "ost_ductcolorfills":
                    return -2008005;
                case "ost_flexducttags":
                    return -2008004;
                case "ost_ducttags":
                    return -2008003;
                case "ost_ductcurvescontour":
                    return -2008002;
                case "ost_ductcurvescenterline":
                    return -2008001;
                case "ost_ductcurves":
                    return -2008000;
                case "ost_ductcolorfilllegends":
                    return -2007004;
                case "ost_connectorelemzaxis":
                    return -2007003;
                case "ost_connectorelemyaxis":
                    return -2007002;
                case "ost_connectorelemxaxis":
                    return -2007001;
                case "ost_connectorelem":
                    return -2007000;
                case "ost_designoptions":
                    return -2006114;
                case "ost_designoptionsets":
                    return -2006112;
                case "ost_structuralbraceplanreps":
                    return -2006110;
                case "ost_structconnectionsymbols":
                    return -2006100;
                case "ost_structuralannotations":
                    return -2006090;
                case "ost_revisioncloudtags":
                    return -2006080;
                case "ost_revisions":
                    return -2006070;
                case "ost_revisionclouds":
                    return -2006060;
                case "ost_editcutprofile":
                    return -2006050;
                case "ost_elevationmarks":
                    return -2006045;
                case "ost_gridheads":
                    return -2006040;
                case "ost_levelheads":
                    return -2006020;
                case "ost_decaltype":
                    return -2006002;
                case "ost_decalelement":
                    return -2006001;
                case "ost_volumeofinterest":
                    return -2006000;
                case "ost_boundaryconditions":
                    return -2005301;
                case "ost_internalarealoadtags":
                    return -2005255;
                case "ost_internallineloadtags":
                    return -2005254;
                case "ost_internalpointloadtags":
                    return -2005253;
                case "ost_arealoadtags":
                    return -2005252;
                case "ost_lineloadtags":
                    return -2005251;
                case "ost_pointloadtags":
                    return -2005250;
                case "ost_loadcasesseismic":
                    return -2005218;
                case "ost_loadcasestemperature":
                    return -2005217;
                case "ost_loadcasesaccidental":
                    return -2005216;
                case "ost_loadcasesrooflive":
                    return -2005215;
                case "ost_loadcasessnow":
                    return -2005214;
                case "ost_loadcaseswind":
                    return -2005213;
                case "ost_loadcaseslive":
                    return -2005212;
                case "ost_loadcasesdead":
                    return -2005211;
                case "ost_loadcases":
                    return -2005210;
                case "ost_internalarealoads":
                    return -2005207;
                case "ost_internallineloads":
                    return -2005206;
                case "ost_internalpointloads":
                    return -2005205;
                case "ost_internalloads":
                    return -2005204;
                case "ost_arealoads":
                    return -2005203;
                case "ost_lineloads":
                    return -2005202;
                case "ost_pointloads":
                    return -2005201;
                case "ost_loads":
                    return -2005200;
                case "ost_beamsystemtags":
                    return -2005130;
                case "ost_footingspandirectionsymbol":
                    return -2005111;
                case "ost_spandirectionsymbol":
                    return -2005110;
                case "ost_spotslopessymbols":
                    return -2005102;
                case "ost_spotcoordinatesymbols":
                    return -2005101;
                case "ost_spotelevsymbols":
                    return -2005100;
                case "ost_trusstags":
                    return -2005030;
                case "ost_keynotetags":
                    return -2005029;
                case "ost_detailcomponenttags":
                    return -2005028;
                case "ost_materialtags":
                    return -2005027;
                case "ost_floortags":
                    return -2005026;
                case "ost_curtasystemtags":
                    return -2005025;
                case "ost_hostfintags":
                    return -2005024;
                case "ost_stairtags":
                    return -2005023;
                case "ost_multicategorytags":
                    return -2005022;
                case "ost_plantingtags":
                    return -2005021;
                case "ost_areatags":
                    return -2005020;
                case "ost_structuralfoundationtags":
                    return -2005019;
                case "ost_structuralcolumntags":
                    return -2005018;
                case "ost_parkingtags":
                    return -2005017;
                case "ost_sitetags":
                    return -2005016;
                case "ost_structuralframingtags":
                    return -2005015;
                case "ost_specialityequipmenttags":
                    return -2005014;
                case "ost_genericmodeltags":
                    return -2005013;
                case "ost_curtainwallpaneltags":
                    return -2005012;
                case "ost_walltags":
                    return -2005011;
                case "ost_plumbingfixturetags":
                    return -2005010;
                case "ost_mechanicalequipmenttags":
                    return -2005009;
                case "ost_lightingfixturetags":
                    return -2005008;
                case "ost_furnituresystemtags":
                    return -2005007;
                case "ost_furnituretags":
                    return -2005006;
                case "ost_electricalfixturetags":
                    return -2005004;
                case "ost_electricalequipmenttags":
                    return -2005003;
                case "ost_ceilingtags":
                    return -2005002;
                case "ost_caseworktags":
                    return -2005001;
                case "ost_tags":
                    return -2005000;
                case "ost_mepspacecolorfill":
                    return -2003605;
                case "ost_mepspacereference":
                    return -2003604;
                case "ost_mepspaceinteriorfill":
                    return -2003603;
                case "ost_mepspacereferencevisibility":
                    return -2003602;
                case "ost_mepspaceinteriorfillvisibility":
                    return -2003601;
                case "ost_mepspaces":
                    return -2003600;
                // GetAllCategoryStandartName stores whatever enum name ToString gave for the value
                // it found. Which of the two stackedwalls keys a stored name uses therefore
                // depends on that recorded name.
                case "ost_stackedwalls":
                    return -2003500;
                case "ost_massglazingall":
                    return -2003423;
                case "ost_massfloorsall":
                    return -2003422;
                case "ost_masswallsall":
                    return -2003421;
                case "ost_massexteriorwallunderground":
                    return -2003420;
                case "ost_massslab":
                    return -2003419;
                case "ost_massshade":
                    return -2003418;
                case "ost_massopening":
                    return -2003417;
                case "ost_massskylights":
                    return -2003416;
                case "ost_masswindow":
                    return -2003415;
                case "ost_massroof":
                    return -2003414;
                case "ost_massexteriorwall":
                    return -2003413;
                case "ost_massinteriorwall":
                    return -2003412;
                case "ost_masszone":
                    return -2003411;
                case "ost_massareafacetags":
                    return -2003410;
                case "ost_hosttemplate":
                    return -2003409;
                case "ost_massfacesplitter":
                    return -2003408;
                case "ost_masscutter":
                    return -2003407;
                case "ost_zoningenvelope":
                    return -2003406;
                case "ost_masstags":
                    return -2003405;
                case "ost_massform":
                    return -2003404;
                case "ost_massfloor":
                    return -2003403;
                // "ost_mass" is distinct from "ost_massing" further down and from the
                // obsolete-suffixed mass keys at the top. Each returns its own value.
                case "ost_mass":
                    return -2003400;
                case "ost_dividedsurface_discardeddivisionlines":
                    return -2003333;
                case "ost_dividedsurfacebelt":
                    return -2003332;
                case "ost_tilepatterns":
                    return -2003331;
                case "ost_alwaysexcludedinallviews":
                    return -2003330;
                case "ost_dividedsurface_transparentface":
                    return -2003329;
                case "ost_dividedsurface_predividedsurface":
                    return -2003328;
                case "ost_dividedsurface_patternfill":
                    return -2003327;
                case "ost_dividedsurface_patternlines":
                    return -2003326;
                case "ost_dividedsurface_gridlines":
                    return -2003325;
                case "ost_dividedsurface_nodes":
                    return -2003324;
                case "ost_dividedsurface":
                    return -2003323;
                case "ost_repeatingdetaillines":
                    return -2003321;
                case "ost_rampsdownarrow":
                    return -2003308;
                case "ost_rampsuparrow":
                    return -2003307;
                case "ost_rampsdowntext":
                    return -2003306;
                case "ost_rampsuptext":
                    return -2003305;
                case "ost_rampsstringerabovecut":
                    return -2003304;
                case "ost_rampsstringer":
                    return -2003303;
                case "ost_rampsabovecut":
                    return -2003302;
                case "ost_rampsincomplete":
                    return -2003301;
                case "ost_trussdummy":
                    return -2003300;
                case "ost_zoneschemes":
                    return -2003225;
                case "ost_areaschemes":
                    return -2003201;
                case "ost_areas":
                    return -2003200;
                case "ost_projectinformation":
                    return -2003101;
                case "ost_sheets":
                    return -2003100;
                case "ost_profilefamilies":
                    return -2003000;
                case "ost_detailcomponents":
                    return -2002000;
                case "ost_roofsoffit":
                    return -2001393;
                case "ost_edgeslab":
                    return -2001392;
                case "ost_gutter":
                    return -2001391;
                case "ost_fascia":
                    return -2001390;
                case "ost_entourage":
                    return -2001370;
                case "ost_planting":
                    return -2001360;
                case "ost_structuralstiffenertags":
                    return -2001355;
                case "ost_structuralstiffener":
                    return -2001354;
                case "ost_footinganalyticalgeometry":
                    return -2001353;
                case "ost_rvtlinks":
                    return -2001352;
                case "ost_automatic":
                    return -2001351;
                case "ost_specialityequipment":
                    return -2001350;
                case "ost_columnanalyticalrigidlinks":
                    return -2001344;
                case "ost_secondarytopographycontours":
                    return -2001343;
                case "ost_topographycontours":
                    return -2001342;
                case "ost_topographysurface":
                    return -2001341;
                case "ost_topography":
                    return -2001340;
                case "ost_structuraltruss":
                    return -2001336;
                case "ost_structuralcolumnsticksymbols":
                    return -2001335;
                case "ost_hiddenstructuralcolumnlines":
                    return -2001334;
                case "ost_analyticalrigidlinks":
                    return -2001333;
                case "ost_columnanalyticalgeometry":
                    return -2001332;
                case "ost_framinganalyticalgeometry":
                    return -2001331;
                case "ost_structuralcolumns":
                    return -2001330;
                case "ost_hiddenstructuralframinglines":
                    return -2001329;
                case "ost_kickerbracing":
                    return -2001328;
                case "ost_structuralframingsystem":
                    return -2001327;
                case "ost_verticalbracing":
                    return -2001326;
                case "ost_horizontalbracing":
                    return -2001325;
                case "ost_purlin":
                    return -2001324;
                case "ost_joist":
                    return -2001323;
                case "ost_girder":
                    return -2001322;
                case "ost_structuralframingother":
                    return -2001321;
                case "ost_structuralframing":
                    return -2001320;
                case "ost_hiddenstructuralfoundationlines":
                    return -2001302;
                case "ost_structuralfoundation":
                    return -2001300;
                case "ost_basepointaxisz":
                    return -2001275;
                case "ost_basepointaxisy":
                    return -2001274;
                case "ost_basepointaxisx":
                    return -2001273;
                case "ost_sharedbasepoint":
                    return -2001272;
                case "ost_projectbasepoint":
                    return -2001271;
                case "ost_siteregion":
                    return -2001270;
                case "ost_sitepropertylinesegmenttags":
                    return -2001269;
                case "ost_sitepropertylinesegment":
                    return -2001268;
                case "ost_sitepropertytags":
                    return -2001267;
                case "ost_sitepointboundary":
                    return -2001266;
                case "ost_siteproperty":
                    return -2001265;
                case "ost_buildingpad":
                    return -2001263;
                case "ost_sitepoint":
                    return -2001262;
                case "ost_sitesurface":
                    return -2001261;
                case "ost_site":
                    return -2001260;
                case "ost_hiddenbuildingunitlines":
                    return -2001242;
                case "ost_buildingunits":
                    return -2001241;
                case "ost_sewer":
                    return -2001240;
                case "ost_roads":
                    return -2001220;
                case "ost_property":
                    return -2001200;
                case "ost_parking":
                    return -2001180;
                case "ost_plumbingfixtures":
                    return -2001160;
                case "ost_mechanicalequipment":
                    return -2001140;
                case "ost_lightingfixturesource":
                    return -2001121;
                case "ost_lightingfixtures":
                    return -2001120;
                case "ost_furnituresystems":
                    return -2001100;
                case "ost_electricalfixtures":
                    return -2001060;
                case "ost_electricalequipment":
                    return -2001040;
                case "ost_casework":
                    return -2001000;
                case "ost_arcwallrectopening":
                    return -2000999;
                case "ost_dormeropeningincomplete":
                    return -2000998;
                case "ost_swallrectopening":
                    return -2000997;
                case "ost_shaftopening":
                    return -2000996;
                case "ost_structuralframingopening":
                    return -2000995;
                case "ost_columnopening":
                    return -2000994;
                case "ost_propertyset":
                    return -2000924;
                case "ost_appearanceasset":
                    return -2000923;
                case "ost_stairstringer2012":
                    return -2000922;
                case "ost_stairtread2012":
                    return -2000921;
                case "ost_stairlanding2012":
                    return -2000920;
                case "ost_stairrun2012":
                    return -2000919;
                case "ost_stair2012":
                    return -2000918;
                case "ost_railingsystemtags":
                    return -2000917;
                case "ost_railingsystemtransition":
                    return -2000916;
                case "ost_railingsystemtermination":
                    return -2000915;
                case "ost_railingsystemrail":
                    return -2000914;
                case "ost_railingsystemtoprail":
                    return -2000913;
                case "ost_railingsystemhandrailbracket":
                    return -2000912;
                case "ost_railingsystemhandrail":
                    return -2000911;
                case "ost_railingsystemhardware":
                    return -2000910;
                case "ost_railingsystempanel":
                    return -2000909;
                case "ost_railingsystembaluster":
                    return -2000908;
                case "ost_railingsystempost":
                    return -2000907;
                case "ost_railingsystemsegment":
                    return -2000906;
                case "ost_railingsystem":
                    return -2000905;
                case "ost_adaptivepoints_hiddenlines":
                    return -2000904;
                case "ost_adaptivepoints_lines":
                    return -2000903;
                case "ost_adaptivepoints_planes":
                    return -2000902;
                case "ost_adaptivepoints_points":
                    return -2000901;
                case "ost_adaptivepoints":
                    return -2000900;
                case "ost_ceilingopening":
                    return -2000899;
                case "ost_flooropening":
                    return -2000898;
                case "ost_roofopening":
                    return -2000897;
                // This is the unsuffixed wallrefplanes key. Only this exact spelling reaches this
                // value.
                case "ost_wallrefplanes":
                    return -2000896;
                case "ost_mepspaceseparationlines":
                    return -2000831;
                case "ost_areapolylines":
                    return -2000830;
                case "ost_roompolylines":
                    return -2000829;
                case "ost_instancedrivenlinestyle":
                    return -2000828;
                case "ost_removedgridseg":
                    return -2000827;
                case "ost_iosopening":
                    return -2000810;
                case "ost_iostilepatterngrid":
                    return -2000800;
                case "ost_controllocal":
                    return -2000774;
                case "ost_controlaxisz":
                    return -2000773;
                case "ost_controlaxisy":
                    return -2000772;
                case "ost_controlaxisx":
                    return -2000721;
                case "ost_xrayconstrainedprofileedge":
                    return -2000720;
                case "ost_xrayimplicitpathcurve":
                    return -2000719;
                case "ost_xraypathpoint":
                    return -2000718;
                case "ost_xraypathcurve":
                    return -2000717;
                case "ost_xraysideedge":
                    return -2000716;
                case "ost_xrayprofileedge":
                    return -2000715;
                case "ost_referencepoints_hiddenlines":
                    return -2000714;
                case "ost_referencepoints_lines":
                    return -2000713;
                case "ost_referencepoints_planes":
                    return -2000712;
                case "ost_referencepoints_points":
                    return -2000711;
                case "ost_referencepoints":
                    return -2000710;
                case "ost_materials":
                    return -2000700;
                case "ost_ceilingscutpattern":
                    return -2000617;
                case "ost_ceilingsdefault":
                    return -2000616;
                case "ost_ceilingsfinish2":
                    return -2000615;
                case "ost_ceilingsfinish1":
                    return -2000614;
                case "ost_ceilingssubstrate":
                    return -2000613;
                case "ost_ceilingsinsulation":
                    return -2000612;
                case "ost_ceilingsstructure":
                    return -2000611;
                case "ost_ceilingsmembrane":
                    return -2000610;
                case "ost_floorsinterioredges":
                    return -2000609;
                case "ost_floorscutpattern":
                    return -2000608;
                case "ost_hiddenfloorlines":
                    return -2000607;
                case "ost_floorsdefault":
                    return -2000606;
                case "ost_floorsfinish2":
                    return -2000605;
                case "ost_floorsfinish1":
                    return -2000604;
                case "ost_floorssubstrate":
                    return -2000603;
                case "ost_floorsinsulation":
                    return -2000602;
                case "ost_floorsstructure":
                    return -2000601;
                case "ost_floorsmembrane":
                    return -2000600;
                case "ost_roofsinterioredges":
                    return -2000598;
                case "ost_roofscutpattern":
                    return -2000597;
                case "ost_roofsdefault":
                    return -2000596;
                case "ost_roofsfinish2":
                    return -2000595;
                case "ost_roofsfinish1":
                    return -2000594;
                case "ost_roofssubstrate":
                    return -2000593;
                case "ost_roofsinsulation":
                    return -2000592;
                case "ost_roofsstructure":
                    return -2000591;
                case "ost_roofsmembrane":
                    return -2000590;
                case "ost_wallscutpattern":
                    return -2000588;
                case "ost_hiddenwalllines":
                    return -2000587;
                case "ost_wallsdefault":
                    return -2000586;
                case "ost_wallsfinish2":
                    return -2000585;
                case "ost_wallsfinish1":
                    return -2000584;
                case "ost_wallssubstrate":
                    return -2000583;
                case "ost_wallsinsulation":
                    return -2000582;
                case "ost_wallsstructure":
                    return -2000581;
                case "ost_wallsmembrane":
                    return -2000580;
                case "ost_previewlegendcomponents":
                    return -2000576;
                case "ost_legendcomponents":
                    return -2000575;
                case "ost_schedulegraphics":
                    return -2000570;
                case "ost_rasterimages":
                    return -2000560;
                case "ost_colorfillschema":
                    return -2000552;
                case "ost_roomcolorfill":
                    return -2000551;
                case "ost_colorfilllegends":
                    return -2000550;
                case "ost_annotationcropspecial":
                    return -2000549;
                case "ost_cropboundaryspecial":
                    return -2000548;
                case "ost_annotationcrop":
                    return -2000547;
                case "ost_floorsanalyticalgeometry":
                    return -2000546;
                case "ost_wallsanalyticalgeometry":
                    return -2000545;
                case "ost_calloutleaderline":
                    return -2000544;
                case "ost_ceilingssurfacepattern":
                    return -2000543;
                case "ost_roofssurfacepattern":
                    return -2000542;
                case "ost_floorssurfacepattern":
                    return -2000541;
                case "ost_wallssurfacepattern":
                    return -2000540;
                case "ost_calloutboundary":
                    return -2000539;
                case "ost_calloutheads":
                    return -2000538;
                case "ost_callouts":
                    return -2000537;
                case "ost_cropboundary":
                    return -2000536;
                case "ost_elev":
                    return -2000535;
                case "ost_axisz":
                    return -2000533;
                case "ost_axisy":
                    return -2000532;
                case "ost_axisx":
                    return -2000531;
                case "ost_clines":
                    return -2000530;
                case "ost_lights":
                    return -2000520;
                case "ost_viewportlabel":
                    return -2000515;
                case "ost_viewports":
                    return -2000510;
                case "ost_camera_lines":
                    return -2000501;
                case "ost_cameras":
                    return -2000500;
                case "ost_mepspacetags":
                    return -2000485;
                case "ost_roomtags":
                    return -2000480;
                case "ost_doortags":
                    return -2000460;
                case "ost_windowtags":
                    return -2000450;
                case "ost_sectionheadwidelines":
                    return -2000404;
                case "ost_sectionheadmediumlines":
                    return -2000403;
                case "ost_sectionheadthinlines":
                    return -2000401;
                case "ost_sectionheads":
                    return -2000400;
                case "ost_contourlabels":
                    return -2000350;
                case "ost_curtasystemfacemanager":
                    return -2000341;
                case "ost_curtasystem":
                    return -2000340;
                case "ost_areareport_arc_minus":
                    return -2000328;
                case "ost_areareport_arc_plus":
                    return -2000327;
                case "ost_areareport_boundary":
                    return -2000326;
                case "ost_areareport_triangle":
                    return -2000325;
                case "ost_curtaingridscurtasystem":
                    return -2000323;
                case "ost_curtaingridssystem":
                    return -2000322;
                case "ost_curtaingridswall":
                    return -2000321;
                case "ost_curtaingridsroof":
                    return -2000320;
                case "ost_detailarray":
                    return -2000317;
                case "ost_modelarray":
                    return -2000316;
                case "ost_hostfinhf":
                    return -2000315;
                case "ost_hostfinwall":
                    return -2000314;
                case "ost_hostfinceiling":
                    return -2000313;
                case "ost_hostfinroof":
                    return -2000312;
                case "ost_hostfinfloor":
                    return -2000311;
                case "ost_hostfin":
                    return -2000310;
                case "ost_analysisdisplaystyle":
                    return -2000304;
                case "ost_analysisresults":
                    return -2000303;
                case "ost_renderregions":
                    return -2000302;
                case "ost_sectionbox":
                    return -2000301;
                case "ost_textnotes":
                    return -2000300;
                case "ost_divisions":
                    return -2000291;
                case "ost_catalogs":
                    return -2000290;
                case "ost_directionedgelines":
                    return -2000289;
                case "ost_centerlines":
                    return -2000288;
                case "ost_linesbeyond":
                    return -2000287;
                case "ost_hiddenlines":
                    return -2000286;
                case "ost_demolishedlines":
                    return -2000285;
                case "ost_overheadlines":
                    return -2000284;
                case "ost_titleblockwidelines":
                    return -2000283;
                case "ost_titleblockmediumlines":
                    return -2000282;
                case "ost_titleblockthinlines":
                    return -2000281;
                case "ost_titleblocks":
                    return -2000280;
                case "ost_views":
                    return -2000279;
                case "ost_viewers":
                    return -2000278;
                case "ost_parthiddenlines":
                    return -2000271;
                case "ost_parttags":
                    return -2000270;
                case "ost_parts":
                    return -2000269;
                case "ost_assemblytags":
                    return -2000268;
                case "ost_assemblies":
                    return -2000267;
                case "ost_rooftags":
                    return -2000266;
                case "ost_spotslopes":
                    return -2000265;
                case "ost_spotcoordinates":
                    return -2000264;
                case "ost_spotelevations":
                    return -2000263;
                case "ost_constraints":
                    return -2000262;
                case "ost_weakdims":
                    return -2000261;
                case "ost_dimensions":
                    return -2000260;
                case "ost_datumlevels":
                    return -2000245;
                case "ost_levels":
                    return -2000240;
                case "ost_grids":
                    return -2000220;
                case "ost_brokensectionline":
                    return -2000202;
                case "ost_sectionline":
                    return -2000201;
                case "ost_sections":
                    return -2000200;
                case "ost_referenceviewer":
                    return -2000198;
                case "ost_referenceviewersymbol":
                    return -2000197;
                case "ost_importobjectstyles":
                    return -2000196;
                case "ost_modeltext":
                    return -2000195;
                case "ost_maskingregion":
                    return -2000194;
                case "ost_matchline":
                    return -2000193;
                case "ost_facesplitter":
                    return -2000192;
                case "ost_planregion":
                    return -2000191;
                case "ost_filledregion":
                    return -2000190;
                case "ost_massingprojectionoutlines":
                    return -2000187;
                case "ost_massingcutoutlines":
                    return -2000186;
                case "ost_massing":
                    return -2000185;
                case "ost_reveals":
                    return -2000182;
                case "ost_cornices":
                    return -2000181;
                case "ost_ramps":
                    return -2000180;
                case "ost_railingbalusterrailcut":
                    return -2000177;
                case "ost_railingbalusterrail":
                    return -2000176;
                case "ost_railings":
                    return -2000175;
                case "ost_curtaingrids":
                    return -2000173;
                case "ost_curtainwallmullionscut":
                    return -2000172;
                case "ost_curtainwallmullions":
                    return -2000171;
                case "ost_curtainwallpanels":
                    return -2000170;
                case "ost_areareference":
                    return -2000169;
                case "ost_areainteriorfill":
                    return -2000168;
                case "ost_roomreference":
                    return -2000167;
                case "ost_roominteriorfill":
                    return -2000166;
                case "ost_areacolorfill":
                    return -2000165;
                case "ost_areareferencevisibility":
                    return -2000164;
                case "ost_areainteriorfillvisibility":
                    return -2000163;
                case "ost_roomreferencevisibility":
                    return -2000162;
                case "ost_roominteriorfillvisibility":
                    return -2000161;
                // A caller that got "OST_Rooms" from GetAllCategoryStandartName resolves here
                // after lowering.
                case "ost_rooms":
                    return -2000160;
                case "ost_genericmodel":
                    return -2000151;
                case "ost_genericannotation":
                    return -2000150;
                case "ost_fixtures":
                    return -2000140;
                case "ost_stairsrailingtags":
                    return -2000133;
                case "ost_stairsrailingabovecut":
                    return -2000132;
                case "ost_stairsdownarrow":
                    return -2000131;
                case "ost_stairsuparrow":
                    return -2000130;
                case "ost_stairsdowntext":
                    return -2000129;
                case "ost_stairsrailingrail":
                    return -2000128;
                case "ost_stairsrailingbaluster":
                    return -2000127;
                case "ost_stairsrailing":
                    return -2000126;
                case "ost_stairsuptext":
                    return -2000125;
                case "ost_stairsstringerabovecut":
                    return -2000124;
                case "ost_stairsstringer":
                    return -2000123;
                case "ost_stairsabovecut":
                    return -2000122;
                case "ost_stairsincomplete":
                    return -2000121;
                case "ost_stairs":
                    return -2000120;
                case "ost_iosnavwheelpivotball":
                    return -2000117;
                case "ost_iosroomcomputationheight":
                    return -2000116;
                case "ost_iosroomupperlowerlines":
                    return -2000115;
                case "ost_iosdragboxinverted":
                    return -2000114;
                case "ost_iosdragbox":
                    return -2000113;
                case "ost_phases":
                    return -2000112;
                case "ost_ios_geosite":
                    return -2000111;
                case "ost_ios_geolocations":
                    return -2000110;
                case "ost_guidegrid":
                    return -2000107;
                case "ost_eps_future":
                    return -2000106;
                case "ost_eps_temporary":
                    return -2000105;
                case "ost_eps_new":
                    return -2000104;
                case "ost_eps_demolished":
                    return -2000103;
                case "ost_eps_existing":
                    return -2000102;
                case "ost_iosmeasurelinescreensize":
                    return -2000101;
                case "ost_columns":
                    return -2000100;
                case "ost_iosrebarsystemspansymbolctrl":
                    return -2000099;
                case "ost_iosroomtagtoroomlines":
                    return -2000098;
                case "ost_iosattacheddetailgroups":
                    return -2000097;
                case "ost_iosdetailgroups":
                    return -2000096;
                case "ost_iosmodelgroups":
                    return -2000095;
                case "ost_iossuspendedsketch":
                    return -2000094;
                case "ost_ioswallcoreboundary":
                    return -2000093;
                case "ost_iosmeasureline":
                    return -2000092;
                case "ost_iosarrays":
                    return -2000091;
                case "ost_curtain_systems":
                    return -2000090;
                case "ost_iosbboxscreensize":
                    return -2000089;
                case "ost_iosslabshapeeditorpointinterior":
                    return -2000088;
                case "ost_iosslabshapeeditorpointboundary":
                    return -2000087;
                case "ost_iosslabshapeeditorboundary":
                    return -2000086;
                case "ost_iosslabshapeeditorautocrease":
                    return -2000085;
                case "ost_iosslabshapeeditorexplitcrease":
                    return -2000084;
                case "ost_referencelines":
                    return -2000083;
                case "ost_iosnotsilhouette":
                    return -2000082;
                case "ost_fillpatterns":
                    return -2000081;
                case "ost_furniture":
                    return -2000080;
                case "ost_areaschemelines":
                    return -2000079;
                case "ost_genericlines":
                    return -2000078;
                case "ost_insulationlines":
                    return -2000077;
                case "ost_cloudlines":
                    return -2000076;
                case "ost_iosroomperimeterlines":
                    return -2000075;
                case "ost_ioscuttinggeometry":
                    return -2000074;
                case "ost_ioscrashgraphics":
                    return -2000073;
                case "ost_iosgroups":
                    return -2000072;
                case "ost_iosghost":
                    return -2000071;
                case "ost_stairslandingcenterlines":
                    return -2000070;
                case "ost_stairsrunlines":
                    return -2000069;
                case "ost_stairsriserlines":
                    return -2000068;
                case "ost_stairsboundarylines":
                    return -2000067;
                case "ost_areaseparationlines":
                    return -2000066;
                case "ost_axisofrotation":
                    return -2000065;
                case "ost_invisiblelines":
                    return -2000064;
                case "ost_iosthinpixel_dashdot":
                    return -2000063;
                case "ost_iosthinpixel_dash":
                    return -2000062;
                case "ost_iosthinpixel_dot":
                    return -2000061;
                case "ost_extrusions":
                    return -2000060;
                case "ost_ios":
                    return -2000059;
                case "ost_cutoutlines":
                    return -2000058;
                case "ost_iosthinpixel":
                    return -2000057;
                case "ost_iosflipcontrol":
                    return -2000056;
                case "ost_iossketchgrid":
                    return -2000055;
                case "ost_iossuspendedsketch_obsolete":
                    return -2000054;
                case "ost_iosfreesnapline":
                    return -2000053;
                case "ost_iosdatumplane":
                    return -2000052;
                case "ost_lines":
                    return -2000051;
                case "ost_iosconstructionline":
                    return -2000050;
                case "ost_iosalignmentgraphics":
                    return -2000049;
                case "ost_iosaligningline":
                    return -2000048;
                case "ost_iosbackedupelements":
                    return -2000047;
                case "ost_iosregeneratedelements":
                    return -2000046;
                case "ost_sketchlines":
                    return -2000045;
                case "ost_curveswidelines":
                    return -2000044;
                case "ost_curvesmediumlines":
                    return -2000043;
                case "ost_curvesthinlines":
                    return -2000042;
                case "ost_curves":
                    return -2000041;
                case "ost_ceilingsprojection":
                    return -2000040;
                case "ost_ceilingscut":
                    return -2000039;
                case "ost_ceilings":
                    return -2000038;
                case "ost_roofsprojection":
                    return -2000037;
                case "ost_roofscut":
                    return -2000036;
                case "ost_roofs":
                    return -2000035;
                case "ost_floorsprojection":
                    return -2000034;
                case "ost_floorscut":
                    return -2000033;
                case "ost_floors":
                    return -2000032;
                case "ost_doorsglassprojection":
                    return -2000031;
                case "ost_doorsglasscut":
                    return -2000030;
                case "ost_doorsframemullionprojection":
                    return -2000029;
                case "ost_doorsframemullioncut":
                    return -2000028;
                case "ost_doorsopeningprojection":
                    return -2000027;
                case "ost_doorsopeningcut":
                    return -2000026;
                case "ost_doorspanelprojection":
                    return -2000025;
                case "ost_doorspanelcut":
                    return -2000024;
                case "ost_doors":
                    return -2000023;
                case "ost_windowsopeningprojection":
                    return -2000022;
                case "ost_windowsopeningcut":
                    return -2000021;
                case "ost_windowssillheadprojection":
                    return -2000020;
                case "ost_windowssillheadcut":
                    return -2000019;
                case "ost_windowsframemullionprojection":
                    return -2000018;
                case "ost_windowsframemullioncut":
                    return -2000017;
                case "ost_windowsglassprojection":
                    return -2000016;
                case "ost_windowsglasscut":
                    return -2000015;
                case "ost_windows":
                    return -2000014;
                case "ost_wallsprojectionoutlines":
                    return -2000013;
                case "ost_wallscutoutlines":
                    return -2000012;
                // Worked example: GetCategoryId("OST_Walls") lowers the name to "ost_walls" and
                // returns this boxed value, while GetCategoryId("Walls") returns null.
                case "ost_walls":
                    return -2000011;
                case "ost_iosregenerationfailure":
                    return -2000010;
                case "ost_matchsitecomponent":
                    return -2000007;
                case "ost_matchprofile":
                    return -2000006;
                case "ost_matchdetail":
                    return -2000005;
                case "ost_matchannotation":
                    return -2000004;
                case "ost_matchmodel":
                    return -2000003;
                case "ost_matchall":
                    return -2000002;
                // An enum name with no case here returns null, even when
                // GetAllCategoryStandartName listed it for the document. So a null result does not
                // mean the category is missing from the model.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Parses a display-unit name given without the "DUT_" prefix, in any case. For example,
        /// "millimeters" gives DisplayUnitType.DUT_MILLIMETERS. A name that still carries "DUT_",
        /// or any unlisted name, returns null. The result is boxed, so callers must unbox or cast
        /// it. A null argument throws on ToUpper.
        /// </summary>
        public static object GetDisplayUnitType(string unit)
        {
            // ToUpper makes the match case-insensitive: "millimeters" and "Millimeters" both
            // become "MILLIMETERS". The input is not trimmed, so surrounding spaces give null.
            switch (unit.ToUpper())
            {
                // Each key is the enum name with "DUT_" dropped. For a listed unit,
                // value.ToString().Substring(4) parses back to the same value; for DUT_METERS that
                // is "METERS".
                case "METERS":
                    return DisplayUnitType.DUT_METERS;
                case "CENTIMETERS":
                    return DisplayUnitType.DUT_CENTIMETERS;
                case "MILLIMETERS":
                    return DisplayUnitType.DUT_MILLIMETERS;
                case "DECIMAL_FEET":
                    return DisplayUnitType.DUT_DECIMAL_FEET;
                case "FEET_FRACTIONAL_INCHES":
                    return DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES;
                case "FRACTIONAL_INCHES":
                    return DisplayUnitType.DUT_FRACTIONAL_INCHES;
                case "DECIMAL_INCHES":
                    return DisplayUnitType.DUT_DECIMAL_INCHES;
                case "ACRES":
                    return DisplayUnitType.DUT_ACRES;
                case "HECTARES":
                    return DisplayUnitType.DUT_HECTARES;
                case "METERS_CENTIMETERS":
                    // "METERS_CENTIMETERS" is one key and is not split, while "METERS" alone
                    // returns DUT_METERS.
                    return DisplayUnitType.DUT_METERS_CENTIMETERS;
                case "CUBIC_YARDS":
                    return DisplayUnitType.DUT_CUBIC_YARDS;
                case "SQUARE_FEET":
                    return DisplayUnitType.DUT_SQUARE_FEET;
                case "SQUARE_METERS":
                    return DisplayUnitType.DUT_SQUARE_METERS;
                case "CUBIC_FEET":
                    return DisplayUnitType.DUT_CUBIC_FEET;
                case "CUBIC_METERS":
                    return DisplayUnitType.DUT_CUBIC_METERS;
                case "DECIMAL_DEGREES":
                    return DisplayUnitType.DUT_DECIMAL_DEGREES;
                case "DEGREES_AND_MINUTES":
                    return DisplayUnitType.DUT_DEGREES_AND_MINUTES;
                case "GENERAL":
                    return DisplayUnitType.DUT_GENERAL;
                case "FIXED":
                    return DisplayUnitType.DUT_FIXED;
                case "PERCENTAGE":
                    return DisplayUnitType.DUT_PERCENTAGE;
                case "SQUARE_INCHES":
                    return DisplayUnitType.DUT_SQUARE_INCHES;
                case "SQUARE_CENTIMETERS":
                    return DisplayUnitType.DUT_SQUARE_CENTIMETERS;
                case "SQUARE_MILLIMETERS":
                    return DisplayUnitType.DUT_SQUARE_MILLIMETERS;
                case "CUBIC_INCHES":
                    return DisplayUnitType.DUT_CUBIC_INCHES;
                case "CUBIC_CENTIMETERS":
                    return DisplayUnitType.DUT_CUBIC_CENTIMETERS;
                case "CUBIC_MILLIMETERS":
                    return DisplayUnitType.DUT_CUBIC_MILLIMETERS;
                case "LITERS":
                    return DisplayUnitType.DUT_LITERS;
                case "GALLONS_US":
                    // The "_US" suffix is part of the key. "GALLONS" on its own has no case and
                    // returns null.
                    return DisplayUnitType.DUT_GALLONS_US;
                case "KILOGRAMS_PER_CUBIC_METER":
                    return DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER;
                case "POUNDS_MASS_PER_CUBIC_FOOT":
                    return DisplayUnitType.DUT_POUNDS_MASS_PER_CUBIC_FOOT;
                case "POUNDS_MASS_PER_CUBIC_INCH":
                    return DisplayUnitType.DUT_POUNDS_MASS_PER_CUBIC_INCH;
                case "BRITISH_THERMAL_UNITS":
                    return DisplayUnitType.DUT_BRITISH_THERMAL_UNITS;
                case "CALORIES":
                    return DisplayUnitType.DUT_CALORIES;
                case "KILOCALORIES":
                    return DisplayUnitType.DUT_KILOCALORIES;
                case "JOULES":
                    return DisplayUnitType.DUT_JOULES;
                case "KILOWATT_HOURS":
                    return DisplayUnitType.DUT_KILOWATT_HOURS;
                case "THERMS":
                    return DisplayUnitType.DUT_THERMS;
                case "INCHES_OF_WATER_PER_100FT":
                    // Digits inside a key must be written exactly, so "INCHES_OF_WATER_PER_100_FT"
                    // returns null.
                    return DisplayUnitType.DUT_INCHES_OF_WATER_PER_100FT;
                case "PASCALS_PER_METER":
                    return DisplayUnitType.DUT_PASCALS_PER_METER;
                case "WATTS":
                    return DisplayUnitType.DUT_WATTS;
                case "KILOWATTS":
                    return DisplayUnitType.DUT_KILOWATTS;
                case "BRITISH_THERMAL_UNITS_PER_SECOND":
                    return DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_SECOND;
                case "BRITISH_THERMAL_UNITS_PER_HOUR":
                    return DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR;
                case "CALORIES_PER_SECOND":
                    return DisplayUnitType.DUT_CALORIES_PER_SECOND;
                case "KILOCALORIES_PER_SECOND":
                    return DisplayUnitType.DUT_KILOCALORIES_PER_SECOND;
                case "WATTS_PER_SQUARE_FOOT":
                    return DisplayUnitType.DUT_WATTS_PER_SQUARE_FOOT;
                case "WATTS_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_WATTS_PER_SQUARE_METER;
                case "INCHES_OF_WATER":
                    return DisplayUnitType.DUT_INCHES_OF_WATER;
                case "PASCALS":
                    return DisplayUnitType.DUT_PASCALS;
                case "KILOPASCALS":
                    return DisplayUnitType.DUT_KILOPASCALS;
                case "MEGAPASCALS":
                    return DisplayUnitType.DUT_MEGAPASCALS;
                case "POUNDS_FORCE_PER_SQUARE_INCH":
                    return DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_INCH;
                case "INCHES_OF_MERCURY":
                    return DisplayUnitType.DUT_INCHES_OF_MERCURY;
                case "MILLIMETERS_OF_MERCURY":
                    return DisplayUnitType.DUT_MILLIMETERS_OF_MERCURY;
                case "ATMOSPHERES":
                    return DisplayUnitType.DUT_ATMOSPHERES;
                case "BARS":
                    return DisplayUnitType.DUT_BARS;
                case "FAHRENHEIT":
                    // "FAHRENHEIT" and "INV_FAHRENHEIT", further down, are separate keys. The INV_
                    // prefix is part of the name, not a modifier that the parser understands.
                    return DisplayUnitType.DUT_FAHRENHEIT;
                case "CELSIUS":
                    return DisplayUnitType.DUT_CELSIUS;
                case "KELVIN":
                    return DisplayUnitType.DUT_KELVIN;
                case "RANKINE":
                    return DisplayUnitType.DUT_RANKINE;
                case "FEET_PER_MINUTE":
                    return DisplayUnitType.DUT_FEET_PER_MINUTE;
                case "METERS_PER_SECOND":
                    return DisplayUnitType.DUT_METERS_PER_SECOND;
                case "CENTIMETERS_PER_MINUTE":
                    return DisplayUnitType.DUT_CENTIMETERS_PER_MINUTE;
                case "CUBIC_FEET_PER_MINUTE":
                    return DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE;
                case "LITERS_PER_SECOND":
                    return DisplayUnitType.DUT_LITERS_PER_SECOND;
                case "CUBIC_METERS_PER_SECOND":
                    return DisplayUnitType.DUT_CUBIC_METERS_PER_SECOND;
                case "CUBIC_METERS_PER_HOUR":
                    return DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR;
                case "GALLONS_US_PER_MINUTE":
                    return DisplayUnitType.DUT_GALLONS_US_PER_MINUTE;
                case "GALLONS_US_PER_HOUR":
                    return DisplayUnitType.DUT_GALLONS_US_PER_HOUR;
                case "AMPERES":
                    return DisplayUnitType.DUT_AMPERES;
                case "KILOAMPERES":
                    return DisplayUnitType.DUT_KILOAMPERES;
                case "MILLIAMPERES":
                    return DisplayUnitType.DUT_MILLIAMPERES;
                case "VOLTS":
                    return DisplayUnitType.DUT_VOLTS;
                case "KILOVOLTS":
                    return DisplayUnitType.DUT_KILOVOLTS;
                case "MILLIVOLTS":
                    return DisplayUnitType.DUT_MILLIVOLTS;
                case "HERTZ":
                    // "HERTZ" and "CYCLES_PER_SECOND" are separate keys with separate results. The
                    // parser does not treat synonyms as equal.
                    return DisplayUnitType.DUT_HERTZ;
                case "CYCLES_PER_SECOND":
                    return DisplayUnitType.DUT_CYCLES_PER_SECOND;
                case "LUX":
                    return DisplayUnitType.DUT_LUX;
                case "FOOTCANDLES":
                    return DisplayUnitType.DUT_FOOTCANDLES;
                case "FOOTLAMBERTS":
                    return DisplayUnitType.DUT_FOOTLAMBERTS;
                case "CANDELAS_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_CANDELAS_PER_SQUARE_METER;
                case "CANDELAS":
                    return DisplayUnitType.DUT_CANDELAS;
                case "CANDLEPOWER":
                    return DisplayUnitType.DUT_CANDLEPOWER;
                case "LUMENS":
                    return DisplayUnitType.DUT_LUMENS;
                case "VOLT_AMPERES":
                    return DisplayUnitType.DUT_VOLT_AMPERES;
                case "KILOVOLT_AMPERES":
                    return DisplayUnitType.DUT_KILOVOLT_AMPERES;
                case "HORSEPOWER":
                    return DisplayUnitType.DUT_HORSEPOWER;
                case "NEWTONS":
                    return DisplayUnitType.DUT_NEWTONS;
                case "DECANEWTONS":
                    return DisplayUnitType.DUT_DECANEWTONS;
                case "KILONEWTONS":
                    return DisplayUnitType.DUT_KILONEWTONS;
                case "MEGANEWTONS":
                    return DisplayUnitType.DUT_MEGANEWTONS;
                case "KIPS":
                    return DisplayUnitType.DUT_KIPS;
                case "KILOGRAMS_FORCE":
                    return DisplayUnitType.DUT_KILOGRAMS_FORCE;
                case "TONNES_FORCE":
                    return DisplayUnitType.DUT_TONNES_FORCE;
                case "POUNDS_FORCE":
                    return DisplayUnitType.DUT_POUNDS_FORCE;
                case "NEWTONS_PER_METER":
                    return DisplayUnitType.DUT_NEWTONS_PER_METER;
                case "DECANEWTONS_PER_METER":
                    return DisplayUnitType.DUT_DECANEWTONS_PER_METER;
                case "KILONEWTONS_PER_METER":
                    return DisplayUnitType.DUT_KILONEWTONS_PER_METER;
                case "MEGANEWTONS_PER_METER":
                    return DisplayUnitType.DUT_MEGANEWTONS_PER_METER;
                case "KIPS_PER_FOOT":
                    return DisplayUnitType.DUT_KIPS_PER_FOOT;
                case "KILOGRAMS_FORCE_PER_METER":
                    return DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_METER;
                case "TONNES_FORCE_PER_METER":
                    return DisplayUnitType.DUT_TONNES_FORCE_PER_METER;
                case "POUNDS_FORCE_PER_FOOT":
                    return DisplayUnitType.DUT_POUNDS_FORCE_PER_FOOT;
                case "NEWTONS_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER;
                case "DECANEWTONS_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_DECANEWTONS_PER_SQUARE_METER;
                case "KILONEWTONS_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER;
                case "MEGANEWTONS_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_MEGANEWTONS_PER_SQUARE_METER;
                case "KIPS_PER_SQUARE_FOOT":
                    return DisplayUnitType.DUT_KIPS_PER_SQUARE_FOOT;
                case "KILOGRAMS_FORCE_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER;
                case "TONNES_FORCE_PER_SQUARE_METER":
                    return DisplayUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER;
                case "POUNDS_FORCE_PER_SQUARE_FOOT":
                    return DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_FOOT;
                case "NEWTON_METERS":
                    return DisplayUnitType.DUT_NEWTON_METERS;
                case "DECANEWTON_METERS":
                    return DisplayUnitType.DUT_DECANEWTON_METERS;
                case "KILONEWTON_METERS":
                    return DisplayUnitType.DUT_KILONEWTON_METERS;
                case "MEGANEWTON_METERS":
                    return DisplayUnitType.DUT_MEGANEWTON_METERS;
                case "KIP_FEET":
                    return DisplayUnitType.DUT_KIP_FEET;
                case "KILOGRAM_FORCE_METERS":
                    return DisplayUnitType.DUT_KILOGRAM_FORCE_METERS;
                case "TONNE_FORCE_METERS":
                    return DisplayUnitType.DUT_TONNE_FORCE_METERS;
                case "POUND_FORCE_FEET":
                    return DisplayUnitType.DUT_POUND_FORCE_FEET;
                case "METERS_PER_KILONEWTON":
                    return DisplayUnitType.DUT_METERS_PER_KILONEWTON;
                case "FEET_PER_KIP":
                    return DisplayUnitType.DUT_FEET_PER_KIP;
                case "SQUARE_METERS_PER_KILONEWTON":
                    return DisplayUnitType.DUT_SQUARE_METERS_PER_KILONEWTON;
                case "SQUARE_FEET_PER_KIP":
                    return DisplayUnitType.DUT_SQUARE_FEET_PER_KIP;
                case "CUBIC_METERS_PER_KILONEWTON":
                    return DisplayUnitType.DUT_CUBIC_METERS_PER_KILONEWTON;
                case "CUBIC_FEET_PER_KIP":
                    return DisplayUnitType.DUT_CUBIC_FEET_PER_KIP;
                case "INV_KILONEWTONS":
                    return DisplayUnitType.DUT_INV_KILONEWTONS;
                case "INV_KIPS":
                    return DisplayUnitType.DUT_INV_KIPS;
                case "FEET_OF_WATER_PER_100FT":
                    return DisplayUnitType.DUT_FEET_OF_WATER_PER_100FT;
                case "FEET_OF_WATER":
                    return DisplayUnitType.DUT_FEET_OF_WATER;
                case "PASCAL_SECONDS":
                    return DisplayUnitType.DUT_PASCAL_SECONDS;
                case "POUNDS_MASS_PER_FOOT_SECOND":
                    return DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT_SECOND;
                case "CENTIPOISES":
                    return DisplayUnitType.DUT_CENTIPOISES;
                case "FEET_PER_SECOND":
                    return DisplayUnitType.DUT_FEET_PER_SECOND;
                case "KIPS_PER_SQUARE_INCH":
                    return DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH;
                case "KILONEWTONS_PER_CUBIC_METER":
                    return DisplayUnitType.DUT_KILONEWTONS_PER_CUBIC_METER;
                case "POUNDS_FORCE_PER_CUBIC_FOOT":
                    return DisplayUnitType.DUT_POUNDS_FORCE_PER_CUBIC_FOOT;
                case "KIPS_PER_CUBIC_INCH":
                    return DisplayUnitType.DUT_KIPS_PER_CUBIC_INCH;
                case "INV_FAHRENHEIT":
                    return DisplayUnitType.DUT_INV_FAHRENHEIT;
                case "INV_CELSIUS":
                    return DisplayUnitType.DUT_INV_CELSIUS;
                case "NEWTON_METERS_PER_METER":
                    return DisplayUnitType.DUT_NEWTON_METERS_PER_METER;
                case "DECANEWTON_METERS_PER_METER":
                    return DisplayUnitType.DUT_DECANEWTON_METERS_PER_METER;
                case "KILONEWTON_METERS_PER_METER":
                    return DisplayUnitType.DUT_KILONEWTON_METERS_PER_METER;
                case "MEGANEWTON_METERS_PER_METER":
                    return DisplayUnitType.DUT_MEGANEWTON_METERS_PER_METER;
                case "KIP_FEET_PER_FOOT":
                    return DisplayUnitType.DUT_KIP_FEET_PER_FOOT;
                case "KILOGRAM_FORCE_METERS_PER_METER":
                    return DisplayUnitType.DUT_KILOGRAM_FORCE_METERS_PER_METER;
                case "TONNE_FORCE_METERS_PER_METER":
                    return DisplayUnitType.DUT_TONNE_FORCE_METERS_PER_METER;
                case "POUND_FORCE_FEET_PER_FOOT":
                    return DisplayUnitType.DUT_POUND_FORCE_FEET_PER_FOOT;
                case "POUNDS_MASS_PER_FOOT_HOUR":
                    return DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT_HOUR;
                case "KIPS_PER_INCH":
                    return DisplayUnitType.DUT_KIPS_PER_INCH;
                case "KIPS_PER_CUBIC_FOOT":
                    return DisplayUnitType.DUT_KIPS_PER_CUBIC_FOOT;
                case "KIP_FEET_PER_DEGREE":
                    return DisplayUnitType.DUT_KIP_FEET_PER_DEGREE;
                case "KILONEWTON_METERS_PER_DEGREE":
                    return DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE;
                case "KIP_FEET_PER_DEGREE_PER_FOOT":
                    return DisplayUnitType.DUT_KIP_FEET_PER_DEGREE_PER_FOOT;
                case "KILONEWTON_METERS_PER_DEGREE_PER_METER":
                    return DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE_PER_METER;
                case "WATTS_PER_SQUARE_METER_KELVIN":
                    return DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN;
                case "BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT_FAHRENHEIT":
                    return DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT_FAHRENHEIT;
                case "CUBIC_FEET_PER_MINUTE_SQUARE_FOOT":
                    return DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_SQUARE_FOOT;
                case "LITERS_PER_SECOND_SQUARE_METER":
                    return DisplayUnitType.DUT_LITERS_PER_SECOND_SQUARE_METER;
                case "RATIO_10":
                    // "RATIO_10" and "RATIO_12" are distinct keys; the number after RATIO is part
                    // of the name.
                    return DisplayUnitType.DUT_RATIO_10;
                case "RATIO_12":
                    return DisplayUnitType.DUT_RATIO_12;
                case "SLOPE_DEGREES":
                    return DisplayUnitType.DUT_SLOPE_DEGREES;
                case "RISE_OVER_INCHES":
                    return DisplayUnitType.DUT_RISE_OVER_INCHES;
                case "RISE_OVER_FOOT":
                    return DisplayUnitType.DUT_RISE_OVER_FOOT;
                case "RISE_OVER_MMS":
                    return DisplayUnitType.DUT_RISE_OVER_MMS;
                case "WATTS_PER_CUBIC_FOOT":
                    return DisplayUnitType.DUT_WATTS_PER_CUBIC_FOOT;
                case "WATTS_PER_CUBIC_METER":
                    return DisplayUnitType.DUT_WATTS_PER_CUBIC_METER;
                case "BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT":
                    return DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_SQUARE_FOOT;
                case "BRITISH_THERMAL_UNITS_PER_HOUR_CUBIC_FOOT":
                    return DisplayUnitType.DUT_BRITISH_THERMAL_UNITS_PER_HOUR_CUBIC_FOOT;
                case "TON_OF_REFRIGERATION":
                    return DisplayUnitType.DUT_TON_OF_REFRIGERATION;
                case "CUBIC_FEET_PER_MINUTE_CUBIC_FOOT":
                    return DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_CUBIC_FOOT;
                case "LITERS_PER_SECOND_CUBIC_METER":
                    return DisplayUnitType.DUT_LITERS_PER_SECOND_CUBIC_METER;
                case "CUBIC_FEET_PER_MINUTE_TON_OF_REFRIGERATION":
                    return DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_TON_OF_REFRIGERATION;
                case "LITERS_PER_SECOND_KILOWATTS":
                    return DisplayUnitType.DUT_LITERS_PER_SECOND_KILOWATTS;
                case "SQUARE_FEET_PER_TON_OF_REFRIGERATION":
                    return DisplayUnitType.DUT_SQUARE_FEET_PER_TON_OF_REFRIGERATION;
                case "SQUARE_METERS_PER_KILOWATTS":
                    return DisplayUnitType.DUT_SQUARE_METERS_PER_KILOWATTS;
                case "CURRENCY":
                    return DisplayUnitType.DUT_CURRENCY;
                case "LUMENS_PER_WATT":
                    return DisplayUnitType.DUT_LUMENS_PER_WATT;
                case "SQUARE_FEET_PER_THOUSAND_BRITISH_THERMAL_UNITS_PER_HOUR":
                    return DisplayUnitType.DUT_SQUARE_FEET_PER_THOUSAND_BRITISH_THERMAL_UNITS_PER_HOUR;
                case "KILONEWTONS_PER_SQUARE_CENTIMETER":
                    return DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_CENTIMETER;
                case "NEWTONS_PER_SQUARE_MILLIMETER":
                    return DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER;
                case "KILONEWTONS_PER_SQUARE_MILLIMETER":
                    return DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_MILLIMETER;
                case "RISE_OVER_120_INCHES":
                    // "RISE_OVER_120_INCHES", "RISE_OVER_INCHES" and "RISE_OVER_10_FEET" are three
                    // different keys with three different results.
                    return DisplayUnitType.DUT_RISE_OVER_120_INCHES;
                // The key starts with a digit, because it is the enum name with "DUT_" stripped.
                // For example, DUT_1_RATIO becomes "1_RATIO".
                case "1_RATIO":
                    return DisplayUnitType.DUT_1_RATIO;
                case "RISE_OVER_10_FEET":
                    return DisplayUnitType.DUT_RISE_OVER_10_FEET;
                // Unlisted names return null, so callers must check for null before unboxing to
                // DisplayUnitType.
                default:
                    return null;
            }
        }
        /// <summary>
        /// Parses an upper-snake unit name in any case, such as "HVAC_AIR_FLOW" or
        /// "POINT_SPRING_COEFFICIENT". It returns null for anything unlisted. This spelling differs
        /// from the one GetUnitType(string) accepts: there, airflow is "hvac_airflow". The same
        /// name can therefore resolve in one method and not the other. The spring-coefficient names
        /// map onto the force-per-length family of unit types.
        /// </summary>
        public static object GetUnitTypeFromFormatOptionsName(string parameterType)
        {
            // ToUpper makes the match case-insensitive, so "hvac_air_flow" works. The words and
            // underscores, however, must match a key exactly.
            switch (parameterType.ToUpper())
            {
                // There is no "NUMBER" key here, so "NUMBER" returns null.
                // GetParameterType("NUMBER") returns ParameterType.Number, and GetUnitType(string)
                // accepts "number".
                case "LENGTH":
                    return UnitType.UT_Length;
                case "AREA":
                    return UnitType.UT_Area;
                case "VOLUME":
                    return UnitType.UT_Volume;
                case "ANGLE":
                    return UnitType.UT_Angle;
                case "HVAC_DENSITY":
                    return UnitType.UT_HVAC_Density;
                case "HVAC_ENERGY":
                    return UnitType.UT_HVAC_Energy;
                case "HVAC_FRICTION":
                    return UnitType.UT_HVAC_Friction;
                case "HVAC_POWER":
                    return UnitType.UT_HVAC_Power;
                case "HVAC_POWER_DENSITY":
                    return UnitType.UT_HVAC_Power_Density;
                case "HVAC_PRESSURE":
                    return UnitType.UT_HVAC_Pressure;
                case "HVAC_TEMPERATURE":
                    return UnitType.UT_HVAC_Temperature;
                case "HVAC_VELOCITY":
                    return UnitType.UT_HVAC_Velocity;
                case "HVAC_AIR_FLOW":
                    // HVAC_AIR_FLOW separates Air and Flow, while HVAC_AIRFLOW_DENSITY below does
                    // not. So "HVAC_AIRFLOW" on its own returns null here.
                    return UnitType.UT_HVAC_Airflow;
                case "HVAC_DUCT_SIZE":
                    // HVAC_DUCT_SIZE splits words that the enum name UT_HVAC_DuctSize joins, so
                    // the enum's own spelling is not a valid key here.
                    return UnitType.UT_HVAC_DuctSize;
                case "HVAC_CROSS_SECTION":
                    return UnitType.UT_HVAC_CrossSection;
                case "HVAC_HEAT_GAIN":
                    return UnitType.UT_HVAC_HeatGain;
                case "ELECTRICAL_CURRENT":
                    return UnitType.UT_Electrical_Current;
                case "ELECTRICAL_POTENTIAL":
                    return UnitType.UT_Electrical_Potential;
                case "ELECTRICAL_FREQUENCY":
                    return UnitType.UT_Electrical_Frequency;
                case "ELECTRICAL_ILLUMINANCE":
                    return UnitType.UT_Electrical_Illuminance;
                case "ELECTRICAL_LUMINOUS_FLUX":
                    return UnitType.UT_Electrical_Luminous_Flux;
                case "ELECTRICAL_POWER":
                    return UnitType.UT_Electrical_Power;
                case "HVAC_ROUGHNESS":
                    return UnitType.UT_HVAC_Roughness;
                case "FORCE":
                    return UnitType.UT_Force;
                case "LINEAR_FORCE":
                    return UnitType.UT_LinearForce;
                case "AREA_FORCE":
                    return UnitType.UT_AreaForce;
                case "MOMENT":
                    return UnitType.UT_Moment;
                case "ELECTRICAL_APPARENT_POWER":
                    return UnitType.UT_Electrical_Apparent_Power;
                case "ELECTRICAL_POWER_DENSITY":
                    return UnitType.UT_Electrical_Power_Density;
                case "PIPING_DENSITY":
                    return UnitType.UT_Piping_Density;
                case "PIPING_FLOW":
                    return UnitType.UT_Piping_Flow;
                case "PIPING_FRICTION":
                    return UnitType.UT_Piping_Friction;
                case "PIPING_PRESSURE":
                    return UnitType.UT_Piping_Pressure;
                case "PIPING_TEMPERATURE":
                    return UnitType.UT_Piping_Temperature;
                case "PIPING_VELOCITY":
                    return UnitType.UT_Piping_Velocity;
                case "PIPING_VISCOSITY":
                    return UnitType.UT_Piping_Viscosity;
                case "PIPE_SIZE":
                    return UnitType.UT_PipeSize;
                case "PIPING_ROUGHNESS":
                    return UnitType.UT_Piping_Roughness;
                case "STRESS":
                    return UnitType.UT_Stress;
                case "UNIT_WEIGHT":
                    return UnitType.UT_UnitWeight;
                case "THERMAL_EXPANSION_COEFFICIENT":
                    // The key names the quantity rather than the enum spelling UT_TemperalExp. So
                    // "TEMPERALEXP" returns null here, while GetUnitType(string) accepts it as
                    // "temperalexp".
                    return UnitType.UT_TemperalExp;
                case "LINEAR_MOMENT":
                    return UnitType.UT_LinearMoment;
                case "POINT_SPRING_COEFFICIENT":
                    // The spring keys line up with GetParameterType. "POINT_SPRING_COEFFICIENT"
                    // gives ParameterType.ForcePerLength there, and
                    // GetUnitType(ParameterType.ForcePerLength) gives UT_ForcePerLength, the same
                    // as here.
                    return UnitType.UT_ForcePerLength;
                case "ROTATIONAL_POINT_SPRING_COEFFICIENT":
                    return UnitType.UT_ForceLengthPerAngle;
                case "LINEAR_SPRING_COEFFICIENT":
                    return UnitType.UT_LinearForcePerLength;
                case "ROTATIONAL_LINEAR_SPRING_COEFFICIENT":
                    return UnitType.UT_LinearForceLengthPerAngle;
                case "AREA_SPRING_COEFFICIENT":
                    return UnitType.UT_AreaForcePerLength;
                case "PIPING_VOLUME":
                    return UnitType.UT_Piping_Volume;
                case "HVAC_VISCOSITY":
                    return UnitType.UT_HVAC_Viscosity;
                case "HVAC_COEFFICIENT_OF_HEAT_TRANSFER":
                    return UnitType.UT_HVAC_CoefficientOfHeatTransfer;
                case "HVAC_AIRFLOW_DENSITY":
                    return UnitType.UT_HVAC_Airflow_Density;
                case "SLOPE":
                    return UnitType.UT_Slope;
                case "HVAC_COOLING_LOAD":
                    return UnitType.UT_HVAC_Cooling_Load;
                case "HVAC_COOLING_LOAD_DIVIDED_BY_AREA":
                    return UnitType.UT_HVAC_Cooling_Load_Divided_By_Area;
                case "HVAC_COOLING_LOAD_DIVIDED_BY_VOLUME":
                    return UnitType.UT_HVAC_Cooling_Load_Divided_By_Volume;
                case "HVAC_HEATING_LOAD":
                    return UnitType.UT_HVAC_Heating_Load;
                case "HVAC_HEATING_LOAD_DIVIDED_BY_AREA":
                    return UnitType.UT_HVAC_Heating_Load_Divided_By_Area;
                case "HVAC_HEATING_LOAD_DIVIDED_BY_VOLUME":
                    return UnitType.UT_HVAC_Heating_Load_Divided_By_Volume;
                case "HVAC_AIRFLOW_DIVIDED_BY_VOLUME":
                    return UnitType.UT_HVAC_Airflow_Divided_By_Volume;
                case "HVAC_AIRFLOW_DIVIDED_BY_COOLING_LOAD":
                    return UnitType.UT_HVAC_Airflow_Divided_By_Cooling_Load;
                case "HVAC_AREA_DIVIDED_BY_COOLING_LOAD":
                    return UnitType.UT_HVAC_Area_Divided_By_Cooling_Load;
                case "WIRE_SIZE":
                    return UnitType.UT_WireSize;
                case "HVAC_SLOPE":
                    return UnitType.UT_HVAC_Slope;
                case "PIPING_SLOPE":
                    return UnitType.UT_Piping_Slope;
                case "CURRENCY":
                    return UnitType.UT_Currency;
                case "ELECTRICAL_EFFICACY":
                    return UnitType.UT_Electrical_Efficacy;
                case "ELECTRICAL_WATTAGE":
                    return UnitType.UT_Electrical_Wattage;
                case "COLOR_TEMPERATURE":
                    return UnitType.UT_Color_Temperature;
                case "ELECTRICAL_LUMINOUS_INTENSITY":
                    return UnitType.UT_Electrical_Luminous_Intensity;
                case "ELECTRICAL_LUMINANCE":
                    return UnitType.UT_Electrical_Luminance;
                case "HVAC_AREA_DIVIDED_BY_HEATING_LOAD":
                    return UnitType.UT_HVAC_Area_Divided_By_Heating_Load;
                case "HVAC_FACTOR":
                    return UnitType.UT_HVAC_Factor;
                case "ELECTRICAL_TEMPERATURE":
                    return UnitType.UT_Electrical_Temperature;
                case "CABLETRAY_SIZE":
                    // CABLETRAY_SIZE and CONDUIT_SIZE have no ELECTRICAL_ prefix, unlike the unit
                    // types they return.
                    return UnitType.UT_Electrical_CableTraySize;
                case "CONDUIT_SIZE":
                    return UnitType.UT_Electrical_ConduitSize;
                case "REINFORCEMENT_VOLUME":
                    return UnitType.UT_Reinforcement_Volume;
                case "REINFORCEMENT_LENGTH":
                    return UnitType.UT_Reinforcement_Length;
                case "ELECTRICAL_DEMAND_FACTOR":
                    return UnitType.UT_Electrical_Demand_Factor;
                case "HVAC_DUCT_INSULATION_THICKNESS":
                    // The three thickness keys have cases here but none in GetParameterType. These
                    // names resolve to a unit type but not to a data type.
                    return UnitType.UT_HVAC_DuctInsulationThickness;
                case "HVAC_DUCT_LINING_THICKNESS":
                    return UnitType.UT_HVAC_DuctLiningThickness;
                case "PIPE_INSULATION_THICKNESS":
                    return UnitType.UT_PipeInsulationThickness;
                default:
                    // Unlisted names return null, so a caller must check before unboxing to
                    // UnitType.
                    return null;
            }
        }
        /// <summary>
        /// Parses a unit-type enum name with the "UT_" prefix removed, in any case. For example,
        /// "UT_HVAC_Density" becomes "hvac_density", which gives UT_HVAC_Density. Unlike the other
        /// parsers, an unknown name returns UT_Undefined instead of null, so a bad name looks the
        /// same as "undefined". A null argument throws on ToLower.
        /// </summary>
        public static UnitType GetUnitType(string parameterType)
        {
            // The keys are the unit-type enum names without "UT_", lowered, with underscores kept
            // where the enum has them. "HVAC_Airflow" works, but the format-options spelling
            // "HVAC_AIR_FLOW" becomes "hvac_air_flow" and falls to default.
            parameterType = parameterType.ToLower();
            switch (parameterType)
            {
                case "undefined":
                    return UnitType.UT_Undefined;
                case "custom":
                    // "custom" is accepted here, although GetUnitTypeList leaves UT_Custom out.
                    return UnitType.UT_Custom;
                case "length":
                    return UnitType.UT_Length;
                case "area":
                    return UnitType.UT_Area;
                case "volume":
                    return UnitType.UT_Volume;
                case "angle":
                    return UnitType.UT_Angle;
                case "number":
                    return UnitType.UT_Number;
                case "sheetlength":
                    // "sheetlength", "siteangle" and the scale keys resolve here, but no data type
                    // maps to these unit types in GetUnitType(ParameterType).
                    return UnitType.UT_SheetLength;
                case "siteangle":
                    return UnitType.UT_SiteAngle;
                case "hvac_density":
                    return UnitType.UT_HVAC_Density;
                case "hvac_energy":
                    return UnitType.UT_HVAC_Energy;
                case "hvac_friction":
                    return UnitType.UT_HVAC_Friction;
                case "hvac_power":
                    return UnitType.UT_HVAC_Power;
                case "hvac_power_density":
                    return UnitType.UT_HVAC_Power_Density;
                case "hvac_pressure":
                    return UnitType.UT_HVAC_Pressure;
                case "hvac_temperature":
                    return UnitType.UT_HVAC_Temperature;
                case "hvac_velocity":
                    return UnitType.UT_HVAC_Velocity;
                case "hvac_airflow":
                    return UnitType.UT_HVAC_Airflow;
                case "hvac_ductsize":
                    return UnitType.UT_HVAC_DuctSize;
                case "hvac_crosssection":
                    return UnitType.UT_HVAC_CrossSection;
                case "hvac_heatgain":
                    return UnitType.UT_HVAC_HeatGain;
                case "electrical_current":
                    return UnitType.UT_Electrical_Current;
                case "electrical_potential":
                    return UnitType.UT_Electrical_Potential;
                case "electrical_frequency":
                    return UnitType.UT_Electrical_Frequency;
                case "electrical_illuminance":
                    return UnitType.UT_Electrical_Illuminance;
                case "electrical_luminous_flux":
                    return UnitType.UT_Electrical_Luminous_Flux;
                case "electrical_power":
                    return UnitType.UT_Electrical_Power;
                case "hvac_roughness":
                    return UnitType.UT_HVAC_Roughness;
                case "force":
                    return UnitType.UT_Force;
                case "linearforce":
                    return UnitType.UT_LinearForce;
                case "areaforce":
                    return UnitType.UT_AreaForce;
                case "moment":
                    return UnitType.UT_Moment;
                case "forcescale":
                    return UnitType.UT_ForceScale;
                case "linearforcescale":
                    return UnitType.UT_LinearForceScale;
                case "areaforcescale":
                    return UnitType.UT_AreaForceScale;
                case "momentscale":
                    return UnitType.UT_MomentScale;
                case "electrical_apparent_power":
                    return UnitType.UT_Electrical_Apparent_Power;
                case "electrical_power_density":
                    return UnitType.UT_Electrical_Power_Density;
                case "piping_density":
                    return UnitType.UT_Piping_Density;
                case "piping_flow":
                    return UnitType.UT_Piping_Flow;
                case "piping_friction":
                    return UnitType.UT_Piping_Friction;
                case "piping_pressure":
                    return UnitType.UT_Piping_Pressure;
                case "piping_temperature":
                    return UnitType.UT_Piping_Temperature;
                case "piping_velocity":
                    return UnitType.UT_Piping_Velocity;
                case "piping_viscosity":
                    return UnitType.UT_Piping_Viscosity;
                case "pipesize":
                    // "pipesize" has no underscore, matching UT_PipeSize, while "piping_roughness"
                    // keeps one, matching UT_Piping_Roughness. Each key follows its enum name
                    // exactly.
                    return UnitType.UT_PipeSize;
                case "piping_roughness":
                    return UnitType.UT_Piping_Roughness;
                case "stress":
                    return UnitType.UT_Stress;
                case "unitweight":
                    return UnitType.UT_UnitWeight;
                case "temperalexp":
                    // "temperalexp" follows the enum spelling UT_TemperalExp. The
                    // thermal-expansion wording is accepted only by the format-options parser.
                    return UnitType.UT_TemperalExp;
                case "linearmoment":
                    return UnitType.UT_LinearMoment;
                case "linearmomentscale":
                    return UnitType.UT_LinearMomentScale;
                case "forceperlength":
                    return UnitType.UT_ForcePerLength;
                case "forcelengthperangle":
                    return UnitType.UT_ForceLengthPerAngle;
                case "linearforceperlength":
                    return UnitType.UT_LinearForcePerLength;
                case "linearforcelengthperangle":
                    return UnitType.UT_LinearForceLengthPerAngle;
                case "areaforceperlength":
                    return UnitType.UT_AreaForcePerLength;
                case "piping_volume":
                    return UnitType.UT_Piping_Volume;
                case "hvac_viscosity":
                    return UnitType.UT_HVAC_Viscosity;
                case "hvac_coefficientofheattransfer":
                    return UnitType.UT_HVAC_CoefficientOfHeatTransfer;
                case "hvac_airflow_density":
                    return UnitType.UT_HVAC_Airflow_Density;
                case "slope":
                    return UnitType.UT_Slope;
                case "hvac_cooling_load":
                    return UnitType.UT_HVAC_Cooling_Load;
                case "hvac_cooling_load_divided_by_area":
                    return UnitType.UT_HVAC_Cooling_Load_Divided_By_Area;
                case "hvac_cooling_load_divided_by_volume":
                    return UnitType.UT_HVAC_Cooling_Load_Divided_By_Volume;
                case "hvac_heating_load":
                    return UnitType.UT_HVAC_Heating_Load;
                case "hvac_heating_load_divided_by_area":
                    return UnitType.UT_HVAC_Heating_Load_Divided_By_Area;
                case "hvac_heating_load_divided_by_volume":
                    return UnitType.UT_HVAC_Heating_Load_Divided_By_Volume;
                case "hvac_airflow_divided_by_volume":
                    return UnitType.UT_HVAC_Airflow_Divided_By_Volume;
                case "hvac_airflow_divided_by_cooling_load":
                    return UnitType.UT_HVAC_Airflow_Divided_By_Cooling_Load;
                case "hvac_area_divided_by_cooling_load":
                    return UnitType.UT_HVAC_Area_Divided_By_Cooling_Load;
                case "wiresize":
                    return UnitType.UT_WireSize;
                case "hvac_slope":
                    return UnitType.UT_HVAC_Slope;
                case "piping_slope":
                    return UnitType.UT_Piping_Slope;
                case "currency":
                    return UnitType.UT_Currency;
                case "electrical_efficacy":
                    return UnitType.UT_Electrical_Efficacy;
                case "electrical_wattage":
                    return UnitType.UT_Electrical_Wattage;
                case "color_temperature":
                    return UnitType.UT_Color_Temperature;
                case "decsheetlength":
                    return UnitType.UT_DecSheetLength;
                case "electrical_luminous_intensity":
                    return UnitType.UT_Electrical_Luminous_Intensity;
                case "electrical_luminance":
                    return UnitType.UT_Electrical_Luminance;
                case "hvac_area_divided_by_heating_load":
                    return UnitType.UT_HVAC_Area_Divided_By_Heating_Load;
                case "hvac_factor":
                    return UnitType.UT_HVAC_Factor;
                case "electrical_temperature":
                    return UnitType.UT_Electrical_Temperature;
                case "electrical_cabletraysize":
                    return UnitType.UT_Electrical_CableTraySize;
                case "electrical_conduitsize":
                    return UnitType.UT_Electrical_ConduitSize;
                case "reinforcement_volume":
                    return UnitType.UT_Reinforcement_Volume;
                case "reinforcement_length":
                    return UnitType.UT_Reinforcement_Length;
                case "electrical_demand_factor":
                    return UnitType.UT_Electrical_Demand_Factor;
                case "hvac_ductinsulationthickness":
                    return UnitType.UT_HVAC_DuctInsulationThickness;
                case "hvac_ductliningthickness":
                    return UnitType.UT_HVAC_DuctLiningThickness;
                case "pipeinsulationthickness":
                    return UnitType.UT_PipeInsulationThickness;
                default:
                    // Unknown names give UT_Undefined, the same value as the "undefined" key. A
                    // name for UT_HVAC_ThermalConductivity also ends here, because it has no key.
                    return UnitType.UT_Undefined;
            }
        }
        /// <summary>
        /// Parses an upper-snake data-type name, in any case, into a boxed ParameterType, or null
        /// if it is unlisted. URL, Material, FamilyType and several other data types have no case
        /// here and also give null. Its spellings match GetUnitTypeFromFormatOptionsName, not
        /// GetUnitType(string).
        /// </summary>
        public static object GetParameterType(string parameterType)
        {
            // Uses the same upper-snake spelling as GetUnitTypeFromFormatOptionsName. For example,
            // "HVAC_AIR_FLOW" gives HVACAirflow here, and GetUnitType(ParameterType.HVACAirflow)
            // gives UT_HVAC_Airflow, the value the other parser returns for that key.
            switch (parameterType.ToUpper())
            {
                case "TEXT":
                    // TEXT and INTEGER resolve here, but GetUnitType(ParameterType) gives
                    // UT_Undefined for both.
                    return ParameterType.Text;
                case "INTEGER":
                    return ParameterType.Integer;
                case "NUMBER":
                    return ParameterType.Number;
                case "YESNO":
                    // YESNO has no underscore between its words, so "YES_NO" returns null.
                    return ParameterType.YesNo;
                case "LENGTH":
                    return ParameterType.Length;
                case "AREA":
                    return ParameterType.Area;
                case "VOLUME":
                    return ParameterType.Volume;
                case "ANGLE":
                    return ParameterType.Angle;
                case "HVAC_DENSITY":
                    return ParameterType.HVACDensity;
                case "HVAC_ENERGY":
                    return ParameterType.HVACEnergy;
                case "HVAC_FRICTION":
                    return ParameterType.HVACFriction;
                case "HVAC_POWER":
                    return ParameterType.HVACPower;
                case "HVAC_POWER_DENSITY":
                    return ParameterType.HVACPowerDensity;
                case "HVAC_PRESSURE":
                    return ParameterType.HVACPressure;
                case "HVAC_TEMPERATURE":
                    return ParameterType.HVACTemperature;
                case "HVAC_VELOCITY":
                    return ParameterType.HVACVelocity;
                case "HVAC_AIR_FLOW":
                    return ParameterType.HVACAirflow;
                case "HVAC_DUCT_SIZE":
                    return ParameterType.HVACDuctSize;
                case "HVAC_CROSS_SECTION":
                    return ParameterType.HVACCrossSection;
                case "HVAC_HEAT_GAIN":
                    return ParameterType.HVACHeatGain;
                case "ELECTRICAL_CURRENT":
                    return ParameterType.ElectricalCurrent;
                case "ELECTRICAL_POTENTIAL":
                    return ParameterType.ElectricalPotential;
                case "ELECTRICAL_FREQUENCY":
                    return ParameterType.ElectricalFrequency;
                case "ELECTRICAL_ILLUMINANCE":
                    return ParameterType.ElectricalIlluminance;
                case "ELECTRICAL_LUMINOUS_FLUX":
                    return ParameterType.ElectricalLuminousFlux;
                case "ELECTRICAL_POWER":
                    return ParameterType.ElectricalPower;
                case "HVAC_ROUGHNESS":
                    return ParameterType.HVACRoughness;
                case "FORCE":
                    return ParameterType.Force;
                case "LINEAR_FORCE":
                    return ParameterType.LinearForce;
                case "AREA_FORCE":
                    return ParameterType.AreaForce;
                case "MOMENT":
                    return ParameterType.Moment;
                case "ELECTRICAL_APPARENT_POWER":
                    return ParameterType.ElectricalApparentPower;
                case "ELECTRICAL_POWER_DENSITY":
                    return ParameterType.ElectricalPowerDensity;
                case "PIPING_DENSITY":
                    return ParameterType.PipingDensity;
                case "PIPING_FLOW":
                    return ParameterType.PipingFlow;
                case "PIPING_FRICTION":
                    return ParameterType.PipingFriction;
                case "PIPING_PRESSURE":
                    return ParameterType.PipingPressure;
                case "PIPING_TEMPERATURE":
                    return ParameterType.PipingTemperature;
                case "PIPING_VELOCITY":
                    return ParameterType.PipingVelocity;
                case "PIPING_VISCOSITY":
                    return ParameterType.PipingViscosity;
                case "PIPE_SIZE":
                    return ParameterType.PipeSize;
                case "PIPING_ROUGHNESS":
                    return ParameterType.PipingRoughness;
                case "STRESS":
                    return ParameterType.Stress;
                case "UNIT_WEIGHT":
                    return ParameterType.UnitWeight;
                case "THERMAL_EXPANSION_COEFFICIENT":
                    return ParameterType.ThermalExpansion;
                case "LINEAR_MOMENT":
                    return ParameterType.LinearMoment;
                case "POINT_SPRING_COEFFICIENT":
                    return ParameterType.ForcePerLength;
                case "ROTATIONAL_POINT_SPRING_COEFFICIENT":
                    return ParameterType.ForceLengthPerAngle;
                case "LINEAR_SPRING_COEFFICIENT":
                    return ParameterType.LinearForcePerLength;
                case "ROTATIONAL_LINEAR_SPRING_COEFFICIENT":
                    return ParameterType.LinearForceLengthPerAngle;
                case "AREA_SPRING_COEFFICIENT":
                    return ParameterType.AreaForcePerLength;
                case "PIPING_VOLUME":
                    return ParameterType.PipingVolume;
                case "HVAC_VISCOSITY":
                    return ParameterType.HVACViscosity;
                case "HVAC_COEFFICIENT_OF_HEAT_TRANSFER":
                    return ParameterType.HVACCoefficientOfHeatTransfer;
                case "HVAC_AIRFLOW_DENSITY":
                    return ParameterType.HVACAirflowDensity;
                case "SLOPE":
                    return ParameterType.Slope;
                case "HVAC_COOLING_LOAD":
                    return ParameterType.HVACCoolingLoad;
                case "HVAC_COOLING_LOAD_DIVIDED_BY_AREA":
                    return ParameterType.HVACCoolingLoadDividedByArea;
                case "HVAC_COOLING_LOAD_DIVIDED_BY_VOLUME":
                    return ParameterType.HVACCoolingLoadDividedByVolume;
                case "HVAC_HEATING_LOAD":
                    return ParameterType.HVACHeatingLoad;
                case "HVAC_HEATING_LOAD_DIVIDED_BY_AREA":
                    return ParameterType.HVACHeatingLoadDividedByArea;
                case "HVAC_HEATING_LOAD_DIVIDED_BY_VOLUME":
                    return ParameterType.HVACHeatingLoadDividedByVolume;
                case "HVAC_AIRFLOW_DIVIDED_BY_VOLUME":
                    return ParameterType.HVACAirflowDividedByVolume;
                case "HVAC_AIRFLOW_DIVIDED_BY_COOLING_LOAD":
                    return ParameterType.HVACAirflowDividedByCoolingLoad;
                case "HVAC_AREA_DIVIDED_BY_COOLING_LOAD":
                    return ParameterType.HVACAreaDividedByCoolingLoad;
                case "WIRE_SIZE":
                    return ParameterType.WireSize;
                case "HVAC_SLOPE":
                    return ParameterType.HVACSlope;
                case "PIPING_SLOPE":
                    return ParameterType.PipingSlope;
                case "CURRENCY":
                    return ParameterType.Currency;
                case "ELECTRICAL_EFFICACY":
                    return ParameterType.ElectricalEfficacy;
                case "ELECTRICAL_WATTAGE":
                    return ParameterType.ElectricalWattage;
                case "COLOR_TEMPERATURE":
                    return ParameterType.ColorTemperature;
                case "ELECTRICAL_LUMINOUS_INTENSITY":
                    return ParameterType.ElectricalLuminousIntensity;
                case "ELECTRICAL_LUMINANCE":
                    return ParameterType.ElectricalLuminance;
                case "HVAC_AREA_DIVIDED_BY_HEATING_LOAD":
                    return ParameterType.HVACAreaDividedByHeatingLoad;
                case "HVAC_FACTOR":
                    return ParameterType.HVACFactor;
                case "ELECTRICAL_TEMPERATURE":
                    return ParameterType.ElectricalTemperature;
                case "CABLETRAY_SIZE":
                    return ParameterType.ElectricalCableTraySize;
                case "CONDUIT_SIZE":
                    return ParameterType.ElectricalConduitSize;
                case "REINFORCEMENT_VOLUME":
                    return ParameterType.ReinforcementVolume;
                case "REINFORCEMENT_LENGTH":
                    return ParameterType.ReinforcementLength;
                case "ELECTRICAL_DEMAND_FACTOR":
                    return ParameterType.ElectricalDemandFactor;
                default:
                    // Unlisted names return null, so callers must check for null before unboxing
                    // to ParameterType.
                    return null;
            }
        }
        /// <summary>
        /// A fixed list of unit types in declaration order. It leaves out UT_Undefined and
        /// UT_Custom, and it is built fresh on each call, so callers may modify the list they get.
        /// </summary>
        public static List<UnitType> GetUnitTypeList()
        {
            // Each entry's name, with "UT_" dropped and lowered, is a key in GetUnitType(string),
            // so every member parses back; for UT_HVAC_Density that key is "hvac_density".
            // UT_HVAC_ThermalConductivity, which GetUnitType(ParameterType) can return, is not in
            // the list.
            return new List<UnitType>()
            {
            UnitType.UT_Length,
            UnitType.UT_Area,
            UnitType.UT_Volume,
            UnitType.UT_Angle,
            UnitType.UT_Number,
            UnitType.UT_SheetLength,
            UnitType.UT_SiteAngle,
            UnitType.UT_HVAC_Density,
            UnitType.UT_HVAC_Energy,
            UnitType.UT_HVAC_Friction,
            UnitType.UT_HVAC_Power,
            UnitType.UT_HVAC_Power_Density,
            UnitType.UT_HVAC_Pressure,
            UnitType.UT_HVAC_Temperature,
            UnitType.UT_HVAC_Velocity,
            UnitType.UT_HVAC_Airflow,
            UnitType.UT_HVAC_DuctSize,
            UnitType.UT_HVAC_CrossSection,
            UnitType.UT_HVAC_HeatGain,
            UnitType.UT_Electrical_Current,
            UnitType.UT_Electrical_Potential,
            UnitType.UT_Electrical_Frequency,
            UnitType.UT_Electrical_Illuminance,
            UnitType.UT_Electrical_Luminous_Flux,
            UnitType.UT_Electrical_Power,
            UnitType.UT_HVAC_Roughness,
            UnitType.UT_Force,
            UnitType.UT_LinearForce,
            UnitType.UT_AreaForce,
            UnitType.UT_Moment,
            UnitType.UT_ForceScale,
            UnitType.UT_LinearForceScale,
            UnitType.UT_AreaForceScale,
            UnitType.UT_MomentScale,
            UnitType.UT_Electrical_Apparent_Power,
            UnitType.UT_Electrical_Power_Density,
            UnitType.UT_Piping_Density,
            UnitType.UT_Piping_Flow,
            UnitType.UT_Piping_Friction,
            UnitType.UT_Piping_Pressure,
            UnitType.UT_Piping_Temperature,
            UnitType.UT_Piping_Velocity,
            UnitType.UT_Piping_Viscosity,
            UnitType.UT_PipeSize,
            UnitType.UT_Piping_Roughness,
            UnitType.UT_Stress,
            UnitType.UT_UnitWeight,
            UnitType.UT_TemperalExp,
            UnitType.UT_LinearMoment,
            UnitType.UT_LinearMomentScale,
            UnitType.UT_ForcePerLength,
            UnitType.UT_ForceLengthPerAngle,
            UnitType.UT_LinearForcePerLength,
            UnitType.UT_LinearForceLengthPerAngle,
            UnitType.UT_AreaForcePerLength,
            UnitType.UT_Piping_Volume,
            UnitType.UT_HVAC_Viscosity,
            UnitType.UT_HVAC_CoefficientOfHeatTransfer,
            UnitType.UT_HVAC_Airflow_Density,
            UnitType.UT_Slope,
            UnitType.UT_HVAC_Cooling_Load,
            UnitType.UT_HVAC_Cooling_Load_Divided_By_Area,
            UnitType.UT_HVAC_Cooling_Load_Divided_By_Volume,
            UnitType.UT_HVAC_Heating_Load,
            UnitType.UT_HVAC_Heating_Load_Divided_By_Area,
            UnitType.UT_HVAC_Heating_Load_Divided_By_Volume,
            UnitType.UT_HVAC_Airflow_Divided_By_Volume,
            UnitType.UT_HVAC_Airflow_Divided_By_Cooling_Load,
            UnitType.UT_HVAC_Area_Divided_By_Cooling_Load,
            UnitType.UT_WireSize,
            UnitType.UT_HVAC_Slope,
            UnitType.UT_Piping_Slope,
            UnitType.UT_Currency,
            UnitType.UT_Electrical_Efficacy,
            UnitType.UT_Electrical_Wattage,
            UnitType.UT_Color_Temperature,
            UnitType.UT_DecSheetLength,
            UnitType.UT_Electrical_Luminous_Intensity,
            UnitType.UT_Electrical_Luminance,
            UnitType.UT_HVAC_Area_Divided_By_Heating_Load,
            UnitType.UT_HVAC_Factor,
            UnitType.UT_Electrical_Temperature,
            UnitType.UT_Electrical_CableTraySize,
            UnitType.UT_Electrical_ConduitSize,
            UnitType.UT_Reinforcement_Volume,
            UnitType.UT_Reinforcement_Length,
            UnitType.UT_Electrical_Demand_Factor,
            UnitType.UT_HVAC_DuctInsulationThickness,
            UnitType.UT_HVAC_DuctLiningThickness,
            UnitType.UT_PipeInsulationThickness
            };
        }
        #endregion

        #endregion

        /// <summary>
        /// Lists every display unit with its localized label, sorted by label with the current
        /// culture. Values whose label lookup throws are left out. Labels are not de-duplicated, so
        /// two units may appear with the same text.
        /// </summary>
        public static List<Tuple<string, DisplayUnitType>> GetDisplayUnitTypeNames()
        {
            // Item1 is the label, which is the sort key, and Item2 is the display unit.
            var unitValues = new List<Tuple<string, DisplayUnitType>>();
            // Every value of the enum is tried. Values the label API rejects drop out through the
            // catch.
            foreach (var v in System.Enum.GetValues(typeof(Autodesk.Revit.DB.DisplayUnitType)))
            {
                try
                {
                    // The label is fetched once per value and stored as returned, with no trimming
                    // or de-duplication.
                    var localizedDataTypeName = LabelUtils.GetLabelFor((Autodesk.Revit.DB.DisplayUnitType)v);
                    unitValues.Add(new Tuple<string, DisplayUnitType>(localizedDataTypeName, (Autodesk.Revit.DB.DisplayUnitType)v));
                }
                catch
                {
                    // A failed label skips only this value, and the loop goes on.
                    continue;
                }
            }

            // OrderBy is a stable sort, so display units with the same label keep their enum order
            // relative to each other.
            unitValues = unitValues.OrderBy(x => x.Item1).ToList();

            // A new list is returned on every call, so the caller may change it freely.
            return unitValues;
        }


    }
}
