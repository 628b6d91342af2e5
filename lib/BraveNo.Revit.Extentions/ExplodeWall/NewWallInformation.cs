using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BraveNo.Geometry;

namespace BraveNo.Revit.Extentions.ExplodeWall
{
    public static class NewWallInformation
    {
        /// <summary>
        /// For each face, the host's own face lying on it, which carries a reference that instances
        /// can be hosted on; a face that has a reference already is kept. transform maps the host's
        /// geometry to the faces' coordinates (null: the same coordinates). Faces with no match are left out.
        /// </summary>
        public static List<Face> GetFacesWithReferences(Element host, List<Face> faces, Transform transform)
        {
            var result = new List<Face>();
            List<Face> hostFaces = null;
            foreach (var face in faces)
            {
                if (face?.Reference != null)
                {
                    result.Add(face);
                    continue;
                }
                hostFaces = hostFaces ?? host.GetFacesAll();
                var match = hostFaces.FirstOrDefault(h => h.Reference != null && FaceUtils.GetPointsOfFaceEadges(h)
                    .All(p => face.IsPointOnFace(transform == null ? p : transform.OfPoint(p))));
                if (match != null)
                {
                    result.Add(match);
                }
            }
            return result;
        }
    }
}
