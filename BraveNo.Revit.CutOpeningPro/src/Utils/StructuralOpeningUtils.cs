/*
 * Decides where and how sized openings are cut into walls for window instances, whether they sit
 * in a linked model or in the current one. Size lookups go through one prioritized built-in
 * parameter search (instance value first, then type value), and that search feeds the dimension
 * getters, duplicate-opening checks and symbol matching. Type creation duplicates an opening
 * family symbol inside a SubTransaction, gives it a unique name, and then writes width and height
 * to it. That means callers must already hold an open Revit Transaction. Wall selection projects
 * the window location onto wall location curves and keeps walls whose orientation is parallel to
 * the window facing.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.ElementExtentions;
using BraveNo.ElementUtils;
using BraveNo.Geometry;
using BraveNo.GeometryAnalyzer;
using BraveNo.Repository;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions.Forms;

#endregion

namespace BraveNo.Revit.CutOpeningPro.Utils
{
    public static class StructuralOpeningUtils
    {
        /// <summary>
        /// FlippingNeeded If the opening is not placed in the correct orientation, i.e.Opening Clip Mode flips the opening
        ///the wall is in the right direction according to the real link window
        /// </summary>
        /// <param name="fi"></param>
        /// <param name="wallObj"></param>
        public static void FlipFacingIfNeeded(FamilyInstance fi, Wall wallObj)
        {
            // A null wall leaves the instance untouched. Flipping modifies the model, so an open
            // transaction is required.
            if (wallObj != null)
            {
                // For a flipped wall, the opening's facing is expected to match the wall
                // orientation. For an unflipped wall, it is expected to point the other way.
                if (wallObj.Flipped)
                {
                    if (!fi.FacingOrientation.IsAlmostEqualTo(wallObj.Orientation))
                    {
                        // Facing and hand are flipped together. Two mirrorings add up to a half
                        // turn about the vertical axis, so the opening turns around without being
                        // left mirrored.
                        fi.flipFacing();
                        fi.flipHand();
                    }
                }
                else
                {
                    // Unflipped wall whose orientation the instance already matches, so it is
                    // turned the other way.
                    if (fi.FacingOrientation.IsAlmostEqualTo(wallObj.Orientation))
                    {
                        fi.flipFacing();
                        fi.flipHand();
                    }
                }
            }
        }

        public static Boolean IsWallValid(Wall wall)
        {
            // A wall counts as valid only when it is non-null and marked structurally significant.
            // The structural check already handles null, so the null test here only
            // short-circuits.
            if (wall != null && IsWallStructural(wall))
            {
                return true;
            }
            return false;
        }

        public static Boolean IsWallStructural(Wall wall)
        {
            if (wall != null)
            {
                // WALL_STRUCTURAL_SIGNIFICANT is read as a boolean. The NotNullable helper yields
                // a plain bool, so a missing value still produces a result rather than null.
                return wall.GetParameterValueAsBooleanNotNullable(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT);
            }
            return false;
        }
    

        /// <summary>
        /// Returns the first parameter in priority order whose value passes IsValidSizeParameter.
        /// For each id, the instance is checked before its type, so an instance value wins over a
        /// type value of the same id. Returns null when nothing qualifies, when el is null, or when
        /// any lookup throws.
        /// </summary>
        public static Parameter GetValidBuiltinParameter(Element el, List<BuiltInParameter> parametrsByPriorty)
        {
            try
            {
                if (el != null)
                {
                    // The type element is fetched once and reused for every id in the list. It may
                    // be null, and then only instance parameters are considered.
                    Element elType = el.GetObjectTypeAsElement(null);

                    foreach (var paraType in parametrsByPriorty)
                    {
                        // test if we have parametr defined per instance
                        Parameter param = el.GetParameter(paraType);
                        // Falls through to the type only when the instance value is missing or too
                        // small. For example, instance GENERIC_WIDTH 0 and type GENERIC_WIDTH 3.0
                        // returns the type parameter.
                        if (IsValidSizeParameter(param) == false && elType != null)
                        {
                            // test if we have parametr defined per type
                            param = elType.GetParameter(paraType);
                            // Neither level has a usable value for this id, so the next id in the
                            // priority list is tried.
                            if (IsValidSizeParameter(param) == false)
                            {
                                // ignore. test next parametr
                                continue;
                            }
                            else
                            {
                                // parameter found at type
                                return param;
                            }
                        }
                        // Reached when the instance parameter is usable, or when it is not and
                        // there is no type. In the second case this test fails and the loop moves
                        // on.
                        if (IsValidSizeParameter(param))
                        {
                            return param;
                        }
                    }
                }
            }
            catch { }


            // Also the result after a swallowed exception, so callers cannot tell an error from an
            // absent parameter.
            return null;    // did not found valid parametr
        }

        public static bool IsValidSizeParameter(Parameter p)
        {
            try
            {
                if (p != null)
                {
                    // The threshold rejects zero, negatives and tiny values. For example, 0.005 is
                    // rejected and 0.02 accepted. A null parameter or a read that throws also
                    // yields false.
                    if (p.GetParameterValueAsDoubleNotNullable() > 0.01)  // not negative and not zero
                    {
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }


        /// <summary>
        /// True only when both a height and a width parameter with a value above the 0.01 threshold
        /// can be found on the instance or its type. Null input or any exception gives false.
        /// </summary>
        public static bool HasValidBuiltinWidthAndHeigthParameters(Element el)
        {
            bool found = false;
            try
            {
                if (el != null)
                {    
                    //------- HEIGHT
                    Parameter paramHeight = GetValidBuiltinParameter(el, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, BuiltInParameter.GENERIC_HEIGHT, BuiltInParameter.GENERIC_HEIGHT });

                    //------- WIDTH
                    Parameter paramWidth = GetValidBuiltinParameter(el, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_WIDTH_PARAM, BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_WIDTH });


                    // Both lookups already filter by value, so a non-null result means a usable
                    // size exists.
                    if (paramHeight != null && paramWidth != null)
                    {
                        return true;
                    }
                }
            }
            catch { }

            return found;
        }

        /// <summary>
        /// Performs the same two prioritized lookups as HasValidBuiltinWidthAndHeigthParameters.
        /// The value check comes from GetValidBuiltinParameter, which only returns parameters whose
        /// value exceeds 0.01.
        /// </summary>
        public static bool HasValidBuiltinWidthAndHeigthParametersWithValuesCheck(Element el)
        {
            bool found = false;
            try
            {
                if (el != null)
                {
                    //------- HEIGHT
                    Parameter paramHeight = GetValidBuiltinParameter(el, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, BuiltInParameter.GENERIC_HEIGHT, BuiltInParameter.GENERIC_HEIGHT });

                    //------- WIDTH
                    Parameter paramWidth = GetValidBuiltinParameter(el, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_WIDTH_PARAM, BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_WIDTH });

                    if (paramHeight != null && paramWidth != null)
                    {
                        return true;
                    }
                }
            }
            catch { }

            return found;
        }

        /// <summary>
        /// Fills width and height for a FamilyInstance or a FamilySymbol using the prioritized
        /// opening/generic parameter search. For any other element type, both ref values are left
        /// exactly as the caller passed them. IsDimensionsEqual relies on this by seeding them with
        /// -1.
        /// </summary>
        public static void GetDimensions(Element el, ref Double width, ref Double height,Document doc, bool asApi)
        {
            if (el is FamilyInstance)
            {
                // The instance's type is read separately so its values can serve as a fallback
                // when the instance yields nothing.
                FamilySymbol Symbol = ((FamilyInstance)el).Symbol;

                try
                {

                    // GetValidBuiltinParameter on an instance already falls back to the type per
                    // parameter id. So these values can come from the instance or the type.
                    Double widthP = el.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(el, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_WIDTH_PARAM, BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                    Double heightP = el.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(el, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, BuiltInParameter.GENERIC_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                    Double widthPType = Symbol.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(Symbol, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_WIDTH_PARAM, BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                    Double heightPType = Symbol.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(Symbol, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, BuiltInParameter.GENERIC_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                    // The type values are used only when both instance values are exactly zero. If
                    // one is non-zero, both instance values are taken as they are.
                    if (heightP == 0 && widthP == 0)
                    {
                        width = widthPType;
                        height = heightPType;
                    }
                    else
                    {
                        width = widthP;
                        height = heightP;
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading reports zero size rather than leaving the caller's
                    // values in place.
                    width = 0;
                    height = 0; 
                }
            }
            else if (el is FamilySymbol)
            {
                var fs = (FamilySymbol)el;

                // A symbol has no instance level, so its own parameters are the only source.
                Double widthPType = fs.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(fs, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_WIDTH_PARAM, BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
                Double heightPType = fs.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(fs, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, BuiltInParameter.GENERIC_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

                width = widthPType;
                height = heightPType;
            }
        }

        /// <summary>
        /// The symbol-only part of GetDimensions, using the same priority list: RBS opening
        /// parameters first, then the generic ones.
        /// </summary>
        public static void GetDimensionsSymbolDimensions(FamilySymbol fs, ref Double w, ref Double h)
        {

            Double widthPType = fs.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(fs, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_WIDTH_PARAM, BuiltInParameter.GENERIC_WIDTH, BuiltInParameter.GENERIC_WIDTH }));
            Double heightPType = fs.GetParameterValueAsDoubleNotNullable(GetValidBuiltinParameter(fs, new List<BuiltInParameter>() { BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, BuiltInParameter.GENERIC_HEIGHT, BuiltInParameter.GENERIC_HEIGHT }));

            w = widthPType;
            h = heightPType;

        }

        /// <summary>
        /// Writes one size to a FamilyInstance's type when the type carries GENERIC_WIDTH and
        /// GENERIC_HEIGHT with values, and otherwise to the instance itself. Writing to the type
        /// resizes every instance of that type. Any exception is swallowed, so a failed write
        /// leaves the element as it was without notice.
        /// </summary>
        public static void SetDimensions(Element el, Double apiWidth, Double apiHeigth)
        {
            try
            {
                if (el is FamilyInstance)
                {
                    FamilySymbol Symbol = ((FamilyInstance)el).Symbol;
                    // An instance without a symbol is left unchanged.
                    if (Symbol != null)
                    {
                        // Type-level dimensions are detected by both generic parameters existing
                        // on the symbol with values.
                        if (IsDimensionsTypeParam(Symbol))
                        {
                            Symbol.SetParameterValue(BuiltInParameter.GENERIC_HEIGHT, apiHeigth);
                            Symbol.SetParameterValue(BuiltInParameter.GENERIC_WIDTH, apiWidth);
                        }
                        else
                        {
                            el.SetParameterValue(BuiltInParameter.GENERIC_HEIGHT, apiHeigth);
                            el.SetParameterValue(BuiltInParameter.GENERIC_WIDTH, apiWidth);
                        }
                    }
                }
                else if (el is FamilySymbol)
                {
                    // The symbol's own parameters are written directly. Only the generic height
                    // and width are set here, not the RBS opening ones.
                    FamilySymbol Symbol = el as FamilySymbol;
                    if (Symbol != null)
                    {
                        Symbol.SetParameterValue(BuiltInParameter.GENERIC_HEIGHT, apiHeigth);
                        Symbol.SetParameterValue(BuiltInParameter.GENERIC_WIDTH, apiWidth);

                    }
                }
                else
                {
                    // Any other element gets the generic parameters set on itself.
                    el.SetParameterValue(BuiltInParameter.GENERIC_HEIGHT, apiHeigth);
                    el.SetParameterValue(BuiltInParameter.GENERIC_WIDTH, apiWidth);

                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps only top-level family instances, those whose SuperComponent is null, in their
        /// original order. Null entries, non-FamilyInstance elements and nested subcomponents are
        /// dropped.
        /// </summary>
        public static List<Element> FilterOutNestedWindows(List<Element> allLinkedWindowsRaw)
        {
            List<Element> filteredWindows = new List<Element>();
            foreach (Element item in allLinkedWindowsRaw)       // filter out non Parent Openings
            {
                if (item != null && item is FamilyInstance)
                {
                    if ((item as FamilyInstance) != null && (item as FamilyInstance).SuperComponent == null)
                    {
                        filteredWindows.Add(item);
                    }
                }
            }
            return filteredWindows;
        }
        /// <summary>
        /// True when any existing opener anywhere has the same width and height as the window,
        /// compared through IsDoublesEqual. An empty list returns false without reading the
        /// window's size.
        /// </summary>
        public static Boolean CheckIfExistsGoodOpening(Element linkedWindow, IList<Element> existingOpeners)
        {
            if (existingOpeners.Count > 0)
            {
                double width = 0;
                double height = 0; 
                // The window's size is read once, then compared against each opener in turn.
                GetDimensions(linkedWindow, ref width,ref height, linkedWindow.Document, true);
                foreach (Element existingOpener in existingOpeners)
                {
                    double widthOpener = 0;
                    double heigthOpener = 0;
                    GetDimensions(existingOpener, ref widthOpener, ref heigthOpener, existingOpener.Document, true);

                    // Position and host are ignored here; size alone decides.
                    if (width.IsDoublesEqual(widthOpener) && heigthOpener.IsDoublesEqual(height))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stricter check: an existing opener matches only if it shares the host element, projects
        /// onto the host's location curve at the same point as insertionPoint, and has equal width
        /// and height.
        /// </summary>
        public static Boolean CheckIfExistsGoodOpening(Element linkedWindow, XYZ insertionPoint, Element hostElement, IList<Element> existingOpeners)
        {
            if (existingOpeners.Count > 0)
            {
                double width = 0;
                double height = 0;
                GetDimensions(linkedWindow, ref width, ref height, linkedWindow.Document, true);
                
                // Both the requested insertion point and each opener's location are projected
                // perpendicular to the host curve. Openers at different offsets across the wall's
                // thickness therefore compare by their position along the wall.
                Curve locationCurve = hostElement.GetLocationCurveCurveAsCopy();
                XYZ projectedPoint = locationCurve.GetPointProjectedPerpendicular(insertionPoint);
                // If the insertion point cannot be projected, no opener can match and the result
                // is false.
                if (projectedPoint != null)
                {
                    foreach (Element existingOpener in existingOpeners)
                    {
                        FamilyInstance opener = existingOpener as FamilyInstance;
                        // Openers hosted by another element are skipped, matching by element id.
                        if (opener != null && hostElement != null && opener.Host != null && opener.Host.Id == hostElement.Id)
                        {
                            var openerInsertionPoint = opener.GetLocationPointPoint();
                            if (openerInsertionPoint != null)
                            {
                                var projectedPointOpener = locationCurve.GetPointProjectedPerpendicular(openerInsertionPoint);
                                // Reached only for openers on the same host that have a location
                                // point.
                                if (projectedPointOpener != null &&
                                projectedPointOpener.IsTwoPointsEqualByDoubleComparison(projectedPoint))      // window are placed on the same place
                                {
                                    double widthOpener = 0;
                                    double heigthOpener = 0;
                                    GetDimensions(existingOpener, ref widthOpener, ref heigthOpener,
                                        existingOpener.Document, true);

                                    if (width.IsDoublesEqual(widthOpener) && heigthOpener.IsDoublesEqual(height))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }  
                }
            }
            return false;
        }
				
		/// <summary>
		/// Middle form: an opener matches when it shares the host element id and has the same width
		/// and height. Its position is not considered.
		/// </summary>
		public static Boolean CheckIfExistsGoodOpening(Element linkedWindow, Element hostElement, IList<Element> existingOpeners)
        {
            if (existingOpeners.Count > 0)
            {
                double width = 0;
                double height = 0;
                GetDimensions(linkedWindow, ref width, ref height, linkedWindow.Document, true);

                foreach (Element existingOpener in existingOpeners)
                {
                    FamilyInstance opener = existingOpener as FamilyInstance;
                    if (opener != null && hostElement != null && opener.Host != null && opener.Host.Id == hostElement.Id)
                    {
                        double widthOpener = 0;
                        double heigthOpener = 0;
                        GetDimensions(existingOpener, ref widthOpener, ref heigthOpener, existingOpener.Document, true);

                        if (width.IsDoublesEqual(widthOpener) && heigthOpener.IsDoublesEqual(height))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
		
        /// <summary>
        /// Duplicates openingFs into a new, uniquely named type, activates it, and sets its width
        /// and height. Both the generic and RBS opening parameters are set, so either lookup in
        /// GetDimensions finds the size. lastSymbol is advanced so repeated calls produce
        /// successive names.
        /// </summary>
        public static FamilySymbol CreateNewType(Document currentDocument, FamilySymbol openingFs, NewTypeNaming ntn,
            ref String lastSymbol, Element linkedWindow, double width, double heigth)
        {
            FamilySymbol newFamilyType = null;                              

            // A SubTransaction needs an enclosing Transaction that is already started, so this
            // must run inside one.
            SubTransaction t = new SubTransaction(currentDocument);
            t.Start();

            string sNewTypeNameDefaultOrPredefined = "";
            // Without a naming rule, the name is built from the symbol's current dimensions.
            if (ntn == null)
            {
                sNewTypeNameDefaultOrPredefined = FormatDefaultName(openingFs, linkedWindow, openingFs.Family, currentDocument);
            }
            else // if symbol is not valid change it - this is the case it was not updated correctly
            {
                // Advances lastSymbol until ElementNamingUtils accepts it for this separator and
                // family.
                while (!ElementNamingUtils.isValidSymbol(ntn.Separator, lastSymbol, openingFs.Family))
                {
                    lastSymbol = StringUtils.getNextSymbolFromSymbol(lastSymbol);
                }

                sNewTypeNameDefaultOrPredefined = ntn.Name + ntn.Separator + lastSymbol;
                // Moved on once more after use, so the next call through the same ref starts from
                // a fresh symbol.
                lastSymbol = StringUtils.getNextSymbolFromSymbol(lastSymbol);
            }
            // When the proposed name is already invalid for the family, a numeric suffix is
            // appended instead.
            if (FamilySymbolUtilities.IsFamilyTypeNameValid(sNewTypeNameDefaultOrPredefined, openingFs.Family))
            {
                newFamilyType = openingFs.Duplicate(sNewTypeNameDefaultOrPredefined) as FamilySymbol;
            }
            else
            {
                // The counter starts at 1 and rises until a valid name is found. For example, with
                // "Opening-A" taken it tries "Opening-A 1", then "Opening-A 2", and so on. The
                // base name is rebuilt on each pass so suffixes do not pile up.
                int decideNumber = 1;
                String okno = sNewTypeNameDefaultOrPredefined;
                okno += @" " + decideNumber.ToString();
                while (!FamilySymbolUtilities.IsFamilyTypeNameValid(okno, openingFs.Family))
                {

                    okno = sNewTypeNameDefaultOrPredefined;
                    decideNumber++;
                    okno += @" " + decideNumber.ToString();
                }
                newFamilyType = openingFs.Duplicate(okno) as FamilySymbol;
            }

            try
            {
                // Activation is attempted only for inactive symbols, and a failure here is
                // swallowed.
                if (!newFamilyType.IsActive)
                {
                    newFamilyType.Activate();
                }
            }
            catch { }

            try
            {
                // A failed commit is swallowed, and the code still goes on to set parameters on
                // newFamilyType.
                t.Commit();
            }
            catch
            {
            }

            // Sizes are written after the SubTransaction, so they are applied within the caller's
            // outer transaction.
            newFamilyType.SetParameterValue(BuiltInParameter.GENERIC_HEIGHT, heigth);
            newFamilyType.SetParameterValue(BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, heigth);
            newFamilyType.SetParameterValue(BuiltInParameter.GENERIC_WIDTH, width);
            newFamilyType.SetParameterValue(BuiltInParameter.RBS_OPENING_WIDTH_PARAM, width);
            
            // Regeneration runs after the parameter writes so the new type's geometry reflects the
            // new size before it is returned.
            currentDocument.RegenerateDocument();   // for regenerating geometry

            return newFamilyType; 
        }

        /// <summary>
        /// Builds a "width x height" type name from the symbol's generic width and height,
        /// formatted as display strings through AsValueString. ElementNamingUtils.GetNameDimensions
        /// may replace both strings through ref and returns a suffix that is appended. The w and h
        /// arguments are not read here.
        /// </summary>
        public static String FormatDefaultName(FamilySymbol elementFs, Element el ,Family windowFamily, Document doc, double w=0, double h=0)
        {
            String Separator = " ";
            string cross = "x";
            string breadthELem = elementFs.GetParameter(BuiltInParameter.GENERIC_WIDTH).AsValueString();
            string heightELem = elementFs.GetParameter(BuiltInParameter.GENERIC_HEIGHT).AsValueString();
            String nameDimensions = ElementNamingUtils.GetNameDimensions(el, ref breadthELem, ref heightELem);
            // Stripping the space from " " leaves an empty string, which is reset to " ". The
            // separator therefore ends up as a single space, giving names like "900 x 1200".
            if (Separator.Length > 0)
            {
                Separator = Separator.Replace(" ", "");
                if (Separator.Equals(""))
                    Separator = " ";
            }
            String NameDefaultNoExtentions = breadthELem + Separator + cross + Separator + heightELem + nameDimensions;


            // The first check uses the windowFamily argument, while the suffix loop below checks
            // against elementFs.Family.
            if (!FamilySymbolUtilities.IsFamilyTypeNameValid(NameDefaultNoExtentions, windowFamily))
            {
                // Same suffix scheme as CreateNewType: " 1", " 2" and so on, appended to the base
                // name until valid.
                int decideNumber = 1;
                String okno = NameDefaultNoExtentions;
                okno += " " + decideNumber.ToString();
                while (!FamilySymbolUtilities.IsFamilyTypeNameValid(okno, elementFs.Family))
                {

                    okno = NameDefaultNoExtentions;
                    decideNumber++;
                    okno += " " + decideNumber.ToString();
                }
                NameDefaultNoExtentions = okno;

            }
            return NameDefaultNoExtentions;

        }

        /// <summary>
        /// Creates a new type of openingFs with the given width and height only when foundType is
        /// null. The result comes back through the ref. If a type is passed in, it is left
        /// unchanged.
        /// </summary>
        public static void CreateNewTypeOfPredefinedWH(Document currentDocument, FamilySymbol openingFs, 
            Double width, Double heigth, ref FamilySymbol foundType)
        {
            if (foundType == null)
            {
                // As in CreateNewType, the SubTransaction needs an open outer Transaction.
                SubTransaction t = new SubTransaction(currentDocument);
                t.Start();

                string sNewName = "";

                // The base name comes from CategoryBrowserController.FormatDefaultName, which
                // receives the requested width and height. It is then made unique with the numeric
                // suffix loop.
                sNewName = CategoryBrowserController.FormatDefaultName(openingFs, openingFs.Family, currentDocument, width, heigth);
                
                if (FamilySymbolUtilities.IsFamilyTypeNameValid(sNewName, openingFs.Family))
                {
                    foundType = openingFs.Duplicate(sNewName) as FamilySymbol;
                }
                else
                {
                    int decideNumber = 1;
                    String okno = sNewName;
                    okno += @" " + decideNumber.ToString();
                    while (!FamilySymbolUtilities.IsFamilyTypeNameValid(okno, openingFs.Family))
                    {

                        okno = sNewName;
                        decideNumber++;
                        okno += @" " + decideNumber.ToString();
                    }
                    foundType = openingFs.Duplicate(okno) as FamilySymbol;
                }

                try
                {
                    if (!foundType.IsActive)
                    {
                        foundType.Activate();
                    }
                }
                catch { }

                try
                {
                    t.Commit();
                }
                catch
                {
                }

                // Both the generic and RBS opening parameters are written so either lookup path
                // finds the new size.
                foundType.SetParameterValue(BuiltInParameter.GENERIC_HEIGHT, heigth);
                foundType.SetParameterValue(BuiltInParameter.RBS_OPENING_HEIGHT_PARAM, heigth);
                foundType.SetParameterValue(BuiltInParameter.GENERIC_WIDTH, width);
                foundType.SetParameterValue(BuiltInParameter.RBS_OPENING_WIDTH_PARAM, width);
                
            }
            // Regenerates even when an existing foundType was passed in and nothing was created.
            currentDocument.RegenerateDocument();   // for regenerating geometry
        }

        /// <summary>
        /// True when the symbol has both GENERIC_WIDTH and GENERIC_HEIGHT with values, meaning the
        /// size is held on the type. SetDimensions uses this to decide whether to write to the type
        /// or to the instance.
        /// </summary>
        public static Boolean IsDimensionsTypeParam(FamilySymbol openingFs)
        {
            if (openingFs != null)
            {
                Parameter widthParam = openingFs.GetParameter(BuiltInParameter.GENERIC_WIDTH);
                Parameter heightParam = openingFs.GetParameter(BuiltInParameter.GENERIC_HEIGHT);

                if (widthParam != null && heightParam != null && widthParam.HasValue && heightParam.HasValue)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the first symbol of the family, in enumeration order, whose generic width and
        /// height are each within 0.0001 of the required values, or null. For example, required 3.0
        /// matches a symbol width of 3.00005 but not 3.0002.
        /// </summary>
        public static FamilySymbol FindFamilySymbolInFamily(Family assemblyFamily, Double requiredWidth, Double requiredHeight, Document doc)
        {
            FamilySymbol fs = null;

            // The first match wins, so if several symbols share a size, which one is returned
            // depends on enumeration order.
            foreach (FamilySymbol fsFilter in assemblyFamily.Symbols)
            {
                double symbolWidth = fsFilter.GetParameterValueAsDoubleNotNullable(BuiltInParameter.GENERIC_WIDTH);
                double symbolHeight = fsFilter.GetParameterValueAsDoubleNotNullable(BuiltInParameter.GENERIC_HEIGHT);

                FilteredElementCollector collector = new FilteredElementCollector(doc);

                
                if (Math.Abs(requiredWidth - symbolWidth) <= 0.0001 && Math.Abs(requiredHeight - symbolHeight) <= 0.0001)
                {
                    fs = fsFilter;
                    break;
                }
            }

            if (fs != null)
            {
                return fs;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same search as FindFamilySymbolInFamily, but sizes come from the prioritized RBS/generic
        /// lookup, and equality uses IsDoublesEqual instead of a fixed 0.0001 tolerance.
        /// </summary>
        public static FamilySymbol FindFamilySymbolInFamilyByApi(Family assemblyFamily, Double requiredWidth, Double requiredHeight, Document doc)
        {
            FamilySymbol fs = null;

            foreach (FamilySymbol fsFilter in assemblyFamily.Symbols)
            {
                double symbolWidth = 0;
                double symbolHeight = 0;
                GetDimensionsSymbolDimensions(fsFilter, ref symbolWidth, ref symbolHeight);
                FilteredElementCollector collector = new FilteredElementCollector(doc);


                if (requiredWidth.IsDoublesEqual(symbolWidth) && requiredHeight.IsDoublesEqual(symbolHeight))
                {
                    fs = fsFilter;
                    break;
                }
            }

            if (fs != null)
            {
                return fs;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds walls that can host an opening for a window placed through a link instance. Each
        /// wall must have a location curve and an orientation parallel to the window facing, either
        /// the same or opposite. The horizontal distance from the window to its projection on the
        /// wall curve must also be below distance, which defaults to 5. With onlyNearest, a single
        /// closest wall is returned; otherwise all qualifying walls are returned in input order.
        /// </summary>
        public static List<Wall> GetValidWallsForLinkedWindow(IList<Wall> walls, Instance instance, Element linkedWindow, Double distance=5, bool onlyNearest=false)
        {
            List<Tuple<Double, Wall>> validWallsForLinkedWindow = new List<Tuple<Double, Wall>>();
            
            // linkedWindow must be a FamilyInstance, because it is cast below and the cast throws
            // otherwise.
            if (walls != null && walls.Count > 0 && linkedWindow != null)
            {
                // if window has no host element -> it is still placed in linked model
                // for every window location point is projected with

                XYZ lpWindow = linkedWindow.GetLocationPointPoint();      // point where linked window is placed      
                // transform window location point
                XYZ transformedLpWindow = instance?.GetTransform().OfPoint(lpWindow) ?? lpWindow;
                
                // The window location and facing are moved from link coordinates into host
                // coordinates by the instance transform. A null instance means the window is
                // already local, and the raw values are used.
                XYZ facingWindow = instance?.GetTransform().OfVector(((FamilyInstance)linkedWindow).FacingOrientation).Normalize() ?? ((FamilyInstance)linkedWindow).FacingOrientation.Normalize();

                foreach (var item in walls)
                {
                    Curve curve = item.GetLocationCurveCurve();    // wall location curve

                    if (curve != null)
                    {

                        // Each wall's curve is a location curve in the host model, so the
                        // transformed point is the one projected.
                        XYZ projectedLpWindow = curve.GetPointProjected(transformedLpWindow);     // point where linked window is placed projected on wall curve

                        if (projectedLpWindow != null && facingWindow != null)
                        {
                            if (item.Orientation.IsTwoPointsEqualByDoubleComparison(facingWindow)     // If wall orientation with correct orientation window is same it should be good
                            || item.Orientation.IsTwoPointsEqualByDoubleComparison(facingWindow.Negate()))
                            {
                                // Z is zeroed on both points so the distance is measured in plan
                                // only. A window above or below the wall's location line still
                                // counts by its horizontal offset.
                                double dist = (projectedLpWindow.GetXYZWithZ(0).DistanceTo(transformedLpWindow.GetXYZWithZ(0)));

                                // The comparison is strict: a wall exactly at distance is
                                // excluded.
                                if (dist < distance)
                                { 
                                    validWallsForLinkedWindow.Add(Tuple.Create(dist, item));
                                }
                            }
                        }
                    }
                }
            }
            
            if (!CollectionUtils.IsNullOrEmptyIList(validWallsForLinkedWindow))
            {
                if (onlyNearest)
                {
                    // With several walls at the smallest distance, Find returns the first one
                    // added, which follows the order of the input walls.
                    var smallestDist = validWallsForLinkedWindow.Min(x => x.Item1);

                    validWallsForLinkedWindow = new List<Tuple<double, Wall>>() { validWallsForLinkedWindow.Find(x => x.Item1.IsDoublesEqual(smallestDist))};
                }
                // Returns an empty list, never null, when nothing qualified or the inputs were
                // null or empty.
                return validWallsForLinkedWindow.Select(x => x.Item2).ToList(); 
            }
            return new List<Wall>();
        }

        /// <summary>
        /// Chooses candidate walls for a window in the current model. A wall qualifies when the
        /// line from the window to the wall curve is perpendicular to the wall, meaning the vector
        /// to the projected point is parallel to the facing, or when the window sits on the curve.
        /// The window's own host wall is then removed. When more than one wall remains,
        /// non-structural walls are dropped and the list is narrowed to the nearest wall.
        /// </summary>
        public static List<Wall> GetValidWallsForLocalWindow(IList<Wall> walls, Element localWindow)
        {
            List<Wall> validWallsForLocalWindow = new List<Wall>();
            if (walls != null && walls.Count > 0 && localWindow != null)
            {
                // if window has no host element -> it is still placed in linked model
                // for every window location point is projected with
                XYZ lpWindow = localWindow.GetLocationPointPoint();      // point where linked window is placed      
                XYZ lpLocalWindow = lpWindow;
                // localWindow must be a FamilyInstance; the cast throws otherwise.
                XYZ facingWindow = ((FamilyInstance)localWindow).FacingOrientation;

                foreach (var item in walls)
                {
                    Curve curve = item.GetLocationCurveCurve();     // wall location curve
                    if (curve != null)
                    {
                        XYZ projectedLpWindow = curve.GetPointProjected(lpLocalWindow);     // point where linked window is placed projected on wall curve
                        if (projectedLpWindow != null)
                        {
                            // The projected point takes the window's height, so the vector below
                            // is horizontal and can be compared with the facing.
                            XYZ projectedLpWindowFixedWithWindowLocation = new XYZ(projectedLpWindow.X, projectedLpWindow.Y, lpWindow.Z);

                            XYZ vector = lpWindow.GetVector(projectedLpWindowFixedWithWindowLocation);    // check with vector

                            if (vector != null)
                            {
                                // A zero vector means the window location lies on the wall curve,
                                // and the wall is accepted without a direction test.
                                if (vector.IsZeroLength() 
                                || facingWindow.IsAlmostEqualTo(vector)             // If wall orientation with correct orientation window is same it should be good  
                                || facingWindow.IsAlmostEqualTo(vector.Negate()))
                                {
                                    validWallsForLocalWindow.Add(item);
                                }
                            }
                        }
                    }
                }

                // Remove Host Wall
                Element hostLocalWindow = localWindow.GetHostElement();
                if (hostLocalWindow != null)
                {
                    try
                    {
                        // Walls are removed by element id, so the window's own host never appears
                        // as a candidate.
                        validWallsForLocalWindow.RemoveAll(x => x.Id == hostLocalWindow.Id);
                    }
                    catch { }
                }

                // Remove Not Structural Walls
                if (validWallsForLocalWindow.Count > 1)
                {
                    try
                    {
                        // This filter runs only when more than one wall remains, so a lone
                        // non-structural wall is still returned.
                        validWallsForLocalWindow.RemoveAll(x => !StructuralOpeningUtils.IsWallValid(x));
                    }
                    catch { }
                }

                if (validWallsForLocalWindow.Count > 1)
                {
                    try
                    {
                        // Recomputes each candidate's projected point and vector, then keeps only
                        // walls whose vector is parallel to the facing. Walls accepted earlier
                        // because the vector was zero drop out here. The rest are ordered by plan
                        // distance from the window.
                        var nearestWalls = validWallsForLocalWindow.Select(wall =>
                                                new {
                                                    wall,
                                                    projectedPoint = wall.GetLocationCurveCurve().GetPointProjected(lpWindow)
                                                }).Select(b =>
                                                        new
                                                        {
                                                            b,
                                                            projectedPointReset = new XYZ(b.projectedPoint.X, b.projectedPoint.Y, lpWindow.Z)
                                                        }).Select(b =>
                                                            new
                                                            {
                                                                b,
                                                                vector = lpWindow.GetVector(b.projectedPointReset)
                                                            })
                           .Where(b => b.vector.IsAlmostEqualTo(facingWindow) || b.vector.IsAlmostEqualTo(facingWindow.Negate()))
                            .Select(b =>
                                            new {
                                                b,
                                                distane = lpWindow.DistanceTo(b.b.projectedPointReset)
                                            }
                                        ).OrderBy(x => x.distane).Select(b => b.b.b.b.wall);

                        // Only the nearest wall is returned. If none survives the direction
                        // filter, or the ranking throws, the filtered list from above is returned.
                        if (nearestWalls != null && nearestWalls.Count() > 0)
                        {
                            return new List<Wall>() { nearestWalls.First()};
                        }

                        
                    }
                    catch {
                    }
                }
            }
            return validWallsForLocalWindow;
        }

        /// <summary>
        /// Compares the sizes reported by GetDimensions for two elements. The -1 seeds survive only
        /// for elements that are neither instances nor symbols. The final wiFist != -1 test
        /// therefore rejects such pairs even though -1 equals -1.
        /// </summary>
        public static bool IsDimensionsEqual(Element first, Element second)
        {
            try
            {
                if (first != null && second != null)
                {
                    Double wiFist = -1;
                    Double heFirst = -1;
                    StructuralOpeningUtils.GetDimensions(first, ref wiFist, ref heFirst, first.Document, true);

                    Double wiSecond = -1;
                    Double heSecond = -1;
                    StructuralOpeningUtils.GetDimensions(second, ref wiSecond, ref heSecond, second.Document, true);

                    // Equality is checked with IsDoublesEqual on both width and height.
                    if (wiFist.IsDoublesEqual(wiSecond) &&
                        heFirst.IsDoublesEqual(heSecond) && wiFist != -1)
                    {
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Checks whether the opening already sits where the window location projects onto the wall
        /// curve, at the window's height. If it is more than 1e-3 away, translation is set to the
        /// move needed and false is returned. Every other case returns true with a zero
        /// translation, including an invalid wall or a failed projection.
        /// </summary>
        public static Boolean IsValidPosition(Element opening, XYZ lpWindow, Wall wall, out XYZ translation)
        {
            translation = XYZ.Zero;
            if (IsWallValid(wall))                                      // keep point distance from Curve
            {
                Curve wallCurve = wall.GetLocationCurve().Curve;      // wall location curve
                IntersectionResult result = wallCurve.Project(lpWindow);           // project XYZ on this curve
                if (result != null && result.XYZPoint != null)
                {
                    // The projected point keeps the window's Z, so any vertical offset between
                    // window and opening also counts toward the translation.
                    XYZ insertionPoint = new XYZ(result.XYZPoint.X, result.XYZPoint.Y, lpWindow.Z);
                    XYZ openingInsertionPoint = opening.GetLocationPointPoint();
                    if (!insertionPoint.IsAlmostEqualTo(openingInsertionPoint))
                    {
                        // Points that are not almost equal but lie within 1e-3 of each other fall
                        // through to return true.
                        if (insertionPoint.DistanceTo(openingInsertionPoint) > 1e-3)
                        {
                            // The vector runs from the opening's current point to the target. For
                            // example, an opening at (0,0,0) and a target at (0.5,0,0) give a
                            // translation of (0.5,0,0).
                            translation = insertionPoint - openingInsertionPoint;

                            return false;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Extension method: true when the element's category id, as an integer, is listed in
        /// GlobalParametersOpenings.StructuralOpeningCategories. Null elements, elements without a
        /// category, and any exception give false.
        /// </summary>
        public static bool IsStructuralOpening(this Element element)
        {
            try
            {
                if (element != null && element.Category != null)
                {
                    if (GlobalParametersOpenings.StructuralOpeningCategories.Contains(element.Category.Id.IntegerValue))
                    {
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }
    }
}
