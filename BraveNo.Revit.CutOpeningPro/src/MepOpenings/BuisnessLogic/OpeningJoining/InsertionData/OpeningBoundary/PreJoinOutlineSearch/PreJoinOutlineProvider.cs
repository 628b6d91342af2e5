/*
 * Computes one bounding outline around a group of element pairs before they are joined into a
 * single opening. Each pair is turned into boundary points by the injected provider, and pairs it
 * returns null for are skipped. The outline is built from all those points plus the corners of
 * each pair's own bounding box. When no pair yields boundary points, or anything throws, the
 * result is null.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Geometry;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Utilities;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.PreJoinOutlineSearch
{
    public class PreJoinOutlineProvider : IValueProvider<List<ElementPair>, Outline>
    {
        private IValueProvider<ElementPair, OpeningBoundaryPoints> _pairBoundaryPointsProvider;

        public PreJoinOutlineProvider(IValueProvider<ElementPair, OpeningBoundaryPoints> pairBoundaryPointsProvider)
        {
            _pairBoundaryPointsProvider = pairBoundaryPointsProvider;
        }

        public Outline Provide(List<ElementPair> pairs)
        {
            Outline outLine = null;
            try
            {
                List<OpeningBoundaryPoints> opBPointslst = new List<OpeningBoundaryPoints>();

                foreach (var item in pairs)
                {
                    var opBP = _pairBoundaryPointsProvider?.Provide(item);
                    if (opBP != null) { opBPointslst.Add(opBP); }
                }

                // If the provider is null or returns null for every pair, this list is empty and
                // the outline stays null, even when the pairs have boxes.
                if (!CollectionUtils.IsNullOrEmptyIList(opBPointslst))
                {

                    // All boundary points are kept, together with the two farthest; the box corners
                    // added below fill out the outline.
                    List<XYZ> allBoundaryPoints = opBPointslst.SelectMany(x => x.AllPoints).ToList();
                    List<XYZ> points = allBoundaryPoints.GetMostDistantTwoPoints();
                    points.AddRange(allBoundaryPoints);


                    foreach (var item in pairs)
                    {

                        Outline BBox = item.BBoxOutline;

                        // Missing or empty boxes are skipped; a box with minimum (-1,0,0) around
                        // boundary points spanning x 0 to 2 stretches the outline to x -1.
                        if (BBox != null && !BBox.IsEmpty)
                        {
                            points.Add(BBox.MinimumPoint);
                            points.Add(BBox.MaximumPoint);
                        }
                    }

                    outLine = points.ToArray().GetOutlineFromPoints();
                }
            }
            catch { outLine = null; }

            return outLine;

        }
    }
}
