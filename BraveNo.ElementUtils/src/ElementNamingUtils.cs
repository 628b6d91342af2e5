using System;
using System.Collections.Generic;

using BraveNo.Utilities;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public class ElementNamingUtils
    {
        #region Family Symbols
        /// <summary>
        /// Returns false if string already exists in family symbols after a defined separator.
        /// </summary>
        /// <param name="separator">Separator between the left side of the type name and the checked part.</param>
        /// <param name="symbolToCheck">String to check in the right side of type name. Part after separator (e.g. 'Stamm' in name 60x90 - Stamm).</param>
        /// <param name="fam">Checked family.</param>
        public static bool isValidSymbol(string separator, string symbolToCheck, Family fam)
        {
            // Each entry is the part of a type name after the separator; names without that part
            // are left out, so a family with no such types always gives true.
            List<string> listOfDims = findFamilyTypesHavingSeparator(separator, fam);
            bool valid = true;

            // The check is exact apart from these two casings: "Stamm" in the list is not matched
            // by "stamm" or "STAMM", and mixed-case input matches itself or a fully lower or fully
            // upper entry.
            if (listOfDims.Contains(symbolToCheck) || listOfDims.Contains(symbolToCheck.ToLower()))
            {
                valid = false;
            }

            if (listOfDims.Contains(symbolToCheck.ToUpper()))
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Returns the part after the separator for every type of the family, in the order Symbols
        /// gives them; duplicates are kept, empty parts are dropped.
        /// </summary>
        public static List<string> findFamilyTypesHavingSeparator(string separator, Family _family)
        {
            List<string> listOfSymbols = new List<string>();
            string _string = "";

            //získat typy pro danou rodinu: název typu dle stanovení separátoru
            List<FamilySymbol> lstOfSymbols = ElementInfoUtils.Symbols(_family);

            if (!CollectionUtils.IsNullOrEmptyIList(lstOfSymbols))
            {
                foreach (FamilySymbol smb in lstOfSymbols)
                {
                    _string = StringUtils.getSymbolsAfterSeparator(
                        smb.Name, separator);

                    // An empty result means the name had nothing after the separator, so it is not
                    // added.
                    if (_string != string.Empty)
                        listOfSymbols.Add(_string);

                    _string = string.Empty;
                }
            }

            return listOfSymbols;
        }

        /// <summary>
        /// This method accepts only the last number or letter after defined separator such as 60-1 or 100-A.
        /// If _string after separator is like "90 Stamm" the parsed gets just "90", no matter what is behind.
        /// Lowercase can't be compared with uppercase.
        /// </summary>
        /// <param name="separator">Separator such as (-).</param>
        /// <param name="_family">Tested family.</param>
        public static string getEarliestSymbol(string separator, Family _family)
        {
            List<string> typesList = new List<string>();
            int index = 0;

            // An empty separator always returns an empty string without reading the family.
            if (separator != "")
            {
                string _string = "";

                //získat typy pro danou rodinu: název typu dle stanovení separátoru
                List<FamilySymbol> lstOfSymbols = ElementInfoUtils.Symbols(_family);

                if (!CollectionUtils.IsNullOrEmptyIList(lstOfSymbols))
                {
                    foreach (FamilySymbol smb in lstOfSymbols)
                    {
                        _string = StringUtils.getSymbolsAfterSeparator(smb.Name, separator);

                        if (_string != string.Empty)
                            typesList.Add(_string);

                        _string = string.Empty;
                    }
                }

                // Numbers and letters share one scale, and only values below 1000 can ever be
                // picked; if none qualifies, index stays 0 and the first entry is returned.
                int minNo = 1000;
                int no = 0;

                foreach (string symbol in typesList)
                {
                    bool isNunber = false;
                    int rt = 0;

                    try
                    {
                        // Convert.ToInt32 throws FormatException for text like "A" or "90 Stamm";
                        // only that exception is caught, so a value beyond Int32 throws
                        // OverflowException out of the method.
                        rt = Convert.ToInt32(symbol);
                        isNunber = true;
                    }
                    catch (FormatException)
                    { }

                    // A number at or above the current minimum falls through to the letter checks
                    // below.
                    if (isNunber)
                    {
                        no = rt;

                        // Strict less-than keeps the first of equal values: with "2", "B" and "b",
                        // whichever comes first wins if they map to the same number.
                        if (no < minNo)
                        {
                            // IndexOf finds the first equal entry, which is the right one because
                            // duplicate strings are interchangeable.
                            index = typesList.IndexOf(symbol);
                            minNo = no;
                            continue;
                        }
                    }

                    if (StringUtils.IsLower(symbol))
                    {
                        no = StringUtils.LetterToNumberLower(symbol);
                        if (no < minNo)
                        {
                            index = typesList.IndexOf(symbol);
                            minNo = no;

                        }
                    }
                    else if (StringUtils.IsUpper(symbol))
                    {
                        no = StringUtils.LetterToNumber(symbol);

                        if (no < minNo)
                        {
                            index = typesList.IndexOf(symbol);
                            minNo = no;

                        }
                    }
                }

                // Checked after the loop so that an empty list never reaches typesList[index].
                if (typesList.Count == 0) return "";
            }
            else
                return "";
            return typesList[index];
        }
        #endregion



        /// <summary>
        /// Returns the unit symbol of the width parameter and writes width and height display texts
        /// through the ref arguments; for elements that are neither a type nor an instance the
        /// symbol stays empty.
        /// </summary>
        public static string GetNameDimensions(Element element, ref string stringWidth, ref string stringHeight)
        {
            string lenghtSymbol = "";

            FamilySymbol symbol = null;
            // An instance overrides this, because both checks run and the second assigns last.
            if (element is FamilySymbol)
            {
                // bere napevno
                symbol = element as FamilySymbol;
            }
            if (element is FamilyInstance)
            {
                symbol = (element as FamilyInstance).Symbol;
            }

            if (symbol != null)
            {
                Parameter parWidthInstance = element.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);

                Parameter parWidthType = symbol.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);

                // A missing instance width counts as 0, which sends the method to the type values.
                double width = parWidthInstance?.AsDouble() ?? 0;
                // The converted string is not used; width stays in internal units for the zero
                // test below.
                BraveNo.Revit.UnitUtilities.MyUnit.ConvertFromApiToVisibleStringValue(width, element.Document, UnitType.UT_Length);

                //trochu blbé, ale instance parametr je double 0,0 a type obsahue něco přes displayunittype v pdf
                if (DoubleUtilities.IsDoublesEqual(width, 0))
                {
                    // A missing type width gives an empty symbol and "0" texts instead of
                    // throwing.
                    lenghtSymbol = parWidthType != null ? Revit.UnitUtilities.MyUnit.GetLenghtUnitsSymbol(parWidthType.DisplayUnitType) : "";
                    stringWidth = parWidthType?.AsValueString() ?? "0";
                    stringHeight = symbol.GetParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.AsValueString() ?? "0";
                }
                else
                {
                    lenghtSymbol = Revit.UnitUtilities.MyUnit.GetLenghtUnitsSymbol(parWidthInstance.DisplayUnitType);
                    stringWidth = element.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM)?.AsValueString() ?? "0";
                    stringHeight = element.GetParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM)?.AsValueString() ?? "0";

                }
            }
            else
            {
                // Without a symbol both parameters must exist on the element, otherwise this
                // throws NullReferenceException.
                stringWidth = element.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsValueString();
                stringHeight = element.GetParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsValueString();
            }

            return lenghtSymbol;
        }

        /// <summary>
        /// Same choice between instance and type texts as GetNameDimensions, but it decides on the
        /// width display text, not the number, and returns no unit symbol.
        /// </summary>
        public static void GetNameDimensions1(Element element, ref string stringWidth, ref string stringHeight)
        {
            FamilySymbol symbol = null;
            if (element is FamilySymbol)
            {
                // bere napevno
                symbol = element as FamilySymbol;
            }
            if (element is FamilyInstance)
            {
                symbol = (element as FamilyInstance).Symbol;
            }

            if (symbol != null)
            {
                Parameter parWidth = element.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                Parameter parHeight = element.GetParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);

                Parameter parWidthType = symbol.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM);
                Parameter parHeightType = symbol.GetParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM);

                double width = parWidth?.AsDouble() ?? 0;
                double height = parHeight?.AsDouble() ?? 0;
                double type_width = parWidthType?.AsDouble() ?? 0;
                double type_height = parHeightType?.AsDouble() ?? 0;

                string widthViaInstance = parWidth?.AsValueString() ?? "0";
                string heightViaInstance = parHeight?.AsValueString() ?? "0";
                string widthViaType = parWidthType?.AsValueString() ?? "0";
                string heightViaType = parHeightType?.AsValueString() ?? "0";

                //trochu blbé, ale instance parametr je double 0,0 a type obsahue něco přes displayunittype v pdf
                if (widthViaInstance == "0.0" || widthViaInstance == "0,0" || widthViaInstance == "0")
                {
                    stringWidth = widthViaType;
                    stringHeight = heightViaType;
                }
                else
                {
                    stringWidth = widthViaInstance;
                    stringHeight = heightViaInstance;
                }
            }
            else
            {
                stringWidth = element.GetParameter(BuiltInParameter.RBS_CURVE_WIDTH_PARAM).AsValueString();
                stringHeight = element.GetParameter(BuiltInParameter.RBS_CURVE_HEIGHT_PARAM).AsValueString();
            }
        }
    }
}
