/*
 * Builds the insertion plane for openings on a curved wall. When the host is a wall whose location
 * curve is an arc, it finds which cylindrical side face holds the face F and makes a plane tangent
 * to that face, at the point where the radial line through the openings' middle point meets it.
 * Provide checks the host type, CalculatePlaneForArcWall does the geometry, and
 * CalculateOpeningBoundaryPointsMidlePoint supplies the middle point from the insertion-side
 * points of all boundaries. A failure or a non-matching host yields null rather than an exception.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.GeometryAnalyzer.Models;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Utilities;
using BraveNo.Geometry;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.InsertionPlaneProvider
{
    public class ArcWallPlaneProvider : IValueProvider<JoinOpeningInsertionData, Plane>
    {
        private DocumentContainer _docH;

        public ArcWallPlaneProvider(DocumentContainer docH)
        {
            _docH = docH;
        }

        /// <summary>
        /// Returns null for any other host and whenever a step throws.
        /// </summary>
        public  Plane Provide(JoinOpeningInsertionData item)
        {
            Plane arcWallPlane = null;

            try
            {
                if (item.Host.E is Wall && item.Host.E.GetLocationCurveCurve() is Arc)
                {
                    arcWallPlane = CalculatePlaneForArcWall(item);
                }
            }
            catch { }

            return arcWallPlane;
        }

        private Plane CalculatePlaneForArcWall(JoinOpeningInsertionData item)
        {
  
            Plane arcWallPlane = null;

            try
            {
                CylindricalFace exFace = (item.Host.E as Wall).GetWallExteriorCylindricalFacePlane(); 
                CylindricalFace inFace = (item.Host.E as Wall).GetWallInteriorCylindricalFacePlane(); 

                Curve wallLocCurve = null;
                CylindricalFace face = null;

                // The exterior face is tested first, and the location curve taken is the one on
                // the same side as the matched face; if F lies on neither face the plane stays
                // null.
                if (exFace.IsOnFace(item.F))
                {
                    face = exFace;
                    wallLocCurve = (item.Host.E as Wall).GetWallExteriorLocationCurve();
                }

                else if (inFace.IsOnFace(item.F))
                {
                    face = inFace;
                    wallLocCurve = (item.Host.E as Wall).GetWallInteriorLocationCurve(); 
                }

                if (face != null)
                {
                    XYZ pairsMiddlePoint = CalculateOpeningBoundaryPointsMidlePoint(item.OpeningsBoundaryPoints);


                    XYZ arcCenter = (wallLocCurve as Arc).Center;

                    // The center is lifted to the midpoint's height so the center-to-midpoint
                    // direction lies horizontally, and the plane normal points radially out of the
                    // arc.
                    arcCenter = new XYZ(arcCenter.X, arcCenter.Y, pairsMiddlePoint.Z);

                    XYZ arcWallPlaneNormal = arcCenter.GetVector(pairsMiddlePoint);

                    

                    List<XYZ> intersectionPoints = IntersectionUtils.FindIntersectionMethod(LineUtils.NewLineUnbound(arcCenter, arcWallPlaneNormal), face);

                    if (!CollectionUtils.IsNullOrEmptyIList(intersectionPoints))
                    {
                        arcWallPlane = PlaneUtils.NewPlane(arcWallPlaneNormal, intersectionPoints[0]);
                    }
                }
            }
            catch { }


            return arcWallPlane;
        }

        public XYZ CalculateOpeningBoundaryPointsMidlePoint(List<OpeningBoundaryPoints> boundaryPoints)
        {
            return boundaryPoints.SelectMany(x => x.InsertionSide.AllPoints).ToList().GetDistinctPoints().GetMiddlePoint();
        }
    }
}
