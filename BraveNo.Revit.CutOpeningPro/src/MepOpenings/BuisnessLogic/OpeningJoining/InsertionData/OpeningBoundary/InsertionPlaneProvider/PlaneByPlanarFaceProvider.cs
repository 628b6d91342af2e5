/*
 * Turns a planar face F into a plane with the face's normal through its untransformed origin, and
 * returns null for any other face type, a null F or an exception.
 */
using Autodesk.Revit.DB;
using BraveNo.Common.ValueProviders.Interfaces;
using BraveNo.ElementExtentions;
using BraveNo.Geometry;
using BraveNo.Revit.CutOpeningPro.DTOs;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.OpeningJoining.InsertionData.OpeningBoundary.InsertionPlaneProvider
{
    public class PlaneByPlanarFaceProvider : IValueProvider<JoinOpeningInsertionData, Plane>
    {
        private DocumentContainer _docH;

        public PlaneByPlanarFaceProvider(DocumentContainer docH)
        {
            _docH = docH;
        }

        public Plane Provide(JoinOpeningInsertionData item)
        {
            Plane resPlane = null;

            try
            {
                // Only a PlanarFace has a single normal for its whole surface, so any other face
                // yields null.
                if (item.F is PlanarFace)
                {
                    resPlane = item?.F?.GetNormal().NewPlane(item.F.GetNotTransformedOrigin());
                }
   
            }
            catch { }

            return resPlane;
        }


    }
}
