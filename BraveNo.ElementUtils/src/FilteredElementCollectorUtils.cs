/*
 * Builds Revit element collectors, mostly by bounding-box filters made from a point, two corner
 * points, an outline, an element's box or a cube around a point, plus plain filter and class
 * lookups. Each method returns an unexecuted FilteredElementCollector that the caller enumerates
 * or narrows further. Most methods wrap their work in try/catch and return null on any exception,
 * so callers must check for null rather than catch. Whether element types are excluded differs per
 * method, so a maintainer swapping one helper for another may change the result set.
 */
using System;
using System.Collections.Generic;

using BraveNo.Geometry;
using BraveNo.Utilities;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public class FilteredElementCollectorUtils
    {
        #region Outline Revit GetFilteredElementCollector methods

        public static FilteredElementCollector GetFilteredElementCollectorByPointContains(Document document, XYZ point)
        {
            try
            {
                // The single-argument constructor uses no tolerance, so a point lying exactly on a
                // box face depends on Revit's own comparison.
                BoundingBoxContainsPointFilter bBoxContainsPoint = new BoundingBoxContainsPointFilter(point);
                FilteredElementCollector collector = new FilteredElementCollector(document);
                // Excluding element types keeps only placed elements, so types such as
                // FamilySymbol never match.
                collector.WherePasses(bBoxContainsPoint).WhereElementIsNotElementType();
                return collector;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Collects elements whose boxes intersect the box spanned by two points, raised upward by
        /// distanceUp.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByOutlinePoints(Document document, XYZ point0, XYZ point1, double distanceUp)
        {
            try
            {
                FilteredElementCollector collector = null;

                XYZ p0 = null;
                XYZ p1 = null;

                // The helper fills p0 and p1, which are then used as the outline minimum and
                // maximum.
                BoundingBoxUtils.ArrangePoints4Outline(document.Application, point0, point1, out p0, out p1);

                XYZ min = p0;
                // Only the maximum corner is lifted: with p1.Z = 0 and distanceUp = 3 the box
                // reaches Z = 3, while its bottom stays at p0.Z.
                XYZ max = p1 + XYZ.BasisZ * distanceUp;

                Outline outline = new Outline(min, max);

                BoundingBoxIntersectsFilter bBoxFilter = null;
                // The filter constructor throws when the outline is not usable, so this inner
                // catch retries before giving up on the whole call.
                try
                {
                    bBoxFilter = new BoundingBoxIntersectsFilter(outline);
                }
                catch (Exception)
                {
                    collector = null;

                    try
                    {
                        // The retry uses the raw inputs swapped rather than p0 and p1: point0
                        // (5,5,0) and point1 (0,0,0) give min (0,0,0) and max (5,5,distanceUp).
                        min = point1;
                        max = point0 + XYZ.BasisZ * distanceUp;
                        outline = new Outline(min, max);
                        bBoxFilter = new BoundingBoxIntersectsFilter(outline);
                    }
                    catch
                    {
                        collector = null;
                    }
                }
                // The filter is still null only when both the arranged and the swapped outlines
                // were rejected.
                if (bBoxFilter != null)
                {
                    collector = new FilteredElementCollector(document);
                    collector.WherePasses(bBoxFilter).WhereElementIsNotElementType();
                }
                else
                {
                    return null;
                }

                return collector;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Same two-attempt logic as the method above, but the box spans exactly between the points
        /// with no upward extension.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByOutlinePointsVertical(Document document, XYZ point0, XYZ point1)
        {
            try
            {
                FilteredElementCollector collector = null;

                XYZ p0 = null;
                XYZ p1 = null;

                BoundingBoxUtils.ArrangePoints4Outline(document.Application, point0, point1, out p0, out p1);

                XYZ min = p0;
                XYZ max = p1;

                Outline outline = new Outline(min, max);

                BoundingBoxIntersectsFilter bBoxFilter = null;
                try
                {
                    bBoxFilter = new BoundingBoxIntersectsFilter(outline);
                }
                catch (Exception)
                {
                    collector = null;

                    try
                    {
                        min = point1;
                        max = point0;
                        outline = new Outline(min, max);
                        bBoxFilter = new BoundingBoxIntersectsFilter(outline);
                    }
                    catch
                    {
                        collector = null;
                    }
                }
                if (bBoxFilter != null)
                {
                    collector = new FilteredElementCollector(document);
                    collector.WherePasses(bBoxFilter).WhereElementIsNotElementType();
                }
                else
                {
                    return null;
                }

                return collector;
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Get all elements in document which inside of element bounding box.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByBoundingBoxXYZ(Element element, bool justNotElementTypes = false)
        {
            try
            {
                // Passing null asks for the model bounding box rather than one tied to a view; an
                // element without a box leads to a null outline and a null result.
                BoundingBoxXYZ bXYZ = element.get_BoundingBox(null);
                Outline bBoxOutline = BoundingBoxUtils.GetOutline(bXYZ);
                if(bBoxOutline == null)
                {
                    return null;
                }

                BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(bBoxOutline);
                FilteredElementCollector collector = new FilteredElementCollector(element.Document);
                collector.WherePasses(bbFilter);
                // The default is false, so element types whose boxes intersect can also be
                // returned.
                if (justNotElementTypes)
                {
                    collector.WhereElementIsNotElementType();
                }

                return collector;
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Cubic based on point and distance.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByPointCubic(Document document, XYZ point, double distance = 2)
        {
            try
            {
                // Builds a cube of side 2 × distance centred on the point: point (10,0,0) with
                // distance 2 gives min (8,-2,-2) and max (12,2,2).
                XYZ min = new XYZ(point.X - distance, point.Y - distance, point.Z - distance);
                XYZ max = new XYZ(point.X + distance, point.Y + distance, point.Z + distance);

                BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(new Outline(min, max));
                FilteredElementCollector collector = new FilteredElementCollector(document);

                // No element-type exclusion is applied here, unlike the point-contains helpers.
                collector.WherePasses(bbFilter);

                return collector;
            }
            catch (Exception)
            {
            }

            return null;
        }


        public static FilteredElementCollector GetFilteredElementCollectorByPoint(Document document, XYZ point, double distanceUp = 2)
        {
            try
            {
                // The outline comes from the shared geometry helper, and the collector is then
                // built by the outline overload below.
                Outline bBoxOutline = BoundingBoxUtils.GetOutline(point, distanceUp);
                if (bBoxOutline == null)
                {
                    return null;
                }

                return GetFilteredElementCollectorByOutline(document, bBoxOutline);
            }
            catch (Exception)
            {
            }

            return null;
        }


        public static FilteredElementCollector GetFilteredElementCollectorByOutline(Document document, Outline bBoxOutline)
        {
            // There is no try/catch here, so a filter exception reaches the caller;
            // GetFilteredElementCollectorByPoint is covered by its own catch.
            if (bBoxOutline != null)
            {
                BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(bBoxOutline);
                FilteredElementCollector collector = new FilteredElementCollector(document);
                collector.WherePasses(bbFilter);

                return collector;
            }
            else
            {
                return null;
            }
        }


        public static FilteredElementCollector GetFilteredElementCollectorByElementFilter(Document document, ElementFilter filter)
        {
            try
            {
                FilteredElementCollector collector = new FilteredElementCollector(document);
                // The filter is applied as given, with no element-type exclusion, so the caller
                // controls what passes.
                collector.WherePasses(filter);

                return collector;

            }
            catch (Exception)
            {
            }

            return null;
        }


        public static FilteredElementCollector GetFilteredElementCollectorByPointContains(Document document, XYZ point, double tolerance, List<ElementId> searchInElements = null)
        {
            try
            {
                // The tolerance widens the containment test so that points slightly outside a box
                // still count.
                BoundingBoxContainsPointFilter bBoxContainsPoint = new BoundingBoxContainsPointFilter(point, tolerance);

                FilteredElementCollector collector = null;
                // A null or empty id list falls back to searching the whole document instead of
                // the listed elements.
                if (!CollectionUtils.IsNullOrEmptyIList(searchInElements))
                {
                    collector = new FilteredElementCollector(document, searchInElements);
                }
                else
                {
                    collector = new FilteredElementCollector(document);
                }

                collector.WherePasses(bBoxContainsPoint).WhereElementIsNotElementType();
                return collector;
            }
            catch (Exception)
            {

            }

            return null;
        }

        #endregion


        #region Bounding Box Revit GetFilteredElementCollector method

        /// <summary>
        /// Get elements in document which inside of coordinates bounding box.
        /// </summary>
        public static FilteredElementCollector GetFilteredElementCollectorByBoundingBoxXYZ(Document document, XYZ p0, XYZ p1, bool justNotElementTypes = false)
        {
            // Unlike the element overload, this one has no try/catch, so exceptions from building
            // the outline or filter propagate.
            Outline bBoxOutline = BoundingBoxUtils.GetOutline(document, p0, p1);

            if (bBoxOutline == null)
            {
                return null;
            }

            BoundingBoxIntersectsFilter bbFilter = new BoundingBoxIntersectsFilter(bBoxOutline);
            FilteredElementCollector collector = new FilteredElementCollector(document);
            collector.WherePasses(bbFilter);
            if (justNotElementTypes)
            {
                collector.WhereElementIsNotElementType();

            }


            return collector;
        }

        #endregion

        public static FilteredElementCollector GetFilteredElementCollectorByClass(Document document, Type type)
        {
            try
            {
                FilteredElementCollector collector = new FilteredElementCollector(document);
                // An exception from OfClass, for example for a type it does not accept, is caught
                // below and yields null.
                collector.OfClass(type).WhereElementIsNotElementType();

                return collector;

            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
