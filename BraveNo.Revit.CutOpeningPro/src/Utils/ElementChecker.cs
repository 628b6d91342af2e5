/*
 * Classifies Revit elements in two ways. The first is whether an element is a supported type: a
 * duct, pipe, cable tray, conduit, structural framing family instance, or an element passing the
 * IFC check. The second is whether a host's category is in a predefined horizontal set. Exceptions
 * are swallowed throughout and read as false.
 */
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.IFC;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using System.Linq;


namespace BraveNo.Revit.CutOpeningPro.Utils
{
    public class ElementChecker
    {
        public static bool IsTypeSupported(Element oElement)
        {
            try
            {
                if (oElement is Duct)
                {
                    return true;
                }

                if (oElement is Pipe)
                {
                    return true;
                }

                if (oElement is CableTray)
                {
                    return true;
                }

                if (oElement is Conduit)
                {
                    return true;
                }

                // A framing instance with a null Category throws here. The empty catch then moves
                // on to the IFC check rather than failing.
                if (oElement is FamilyInstance && oElement.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                {
                    return true;
                }

            }
            catch { }
            try
            {
                if (IsElementIFCElement(oElement))
                {
                    return true;
                }
            }
            catch { }

            return false;
        }

        public static bool IsElementIFCElement(Element el)
        {
            try
            {
                if (el is FamilyInstance || el is DirectShape)
                {
                    // The category must be in the predefined cutting list and IfcGeometry must
                    // return insert data for it. A null category throws, is caught and gives
                    // false.
                    if (GlobalParametersOpenings.PredefinedCategoriesCutting.Contains(el.Category.Id.IntegerValue) && IfcGeometry.GetInsertElementData(el, (BuiltInCategory)el.Category.Id.IntegerValue, false, true) != null)
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        public static bool IsHostHorizontalCategory(Element host)
        {
            try
            {
                // A null host or category short-circuits to false before the category set is
                // consulted.
                if (host != null && host.Category != null && GlobalParametersOpenings.PredefinedHorizontalHostCategotries.Contains(host.Category.Id.IntegerValue))
                {
                    return true;
                }
            }
            catch { }
            return false;
        }
    }
}
