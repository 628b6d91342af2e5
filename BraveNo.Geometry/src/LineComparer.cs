/*
 * Lets Revit Line objects be compared and hashed in collections, deciding equality through
 * LineUtils and hashing the text of both endpoints.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BraveNo.Geometry
{
    public class LineComparer : IEqualityComparer<Line>
    {
        public bool Equals(Line x, Line y)
        {
            return LineUtils.AreLinesEqual(x, y);
        }

        public int GetHashCode(Line obj)
        {
            try
            {
                return (CurveUtils.GetEndPoint(obj, 0).ToString() + CurveUtils.GetEndPoint(obj, 1).ToString()).GetHashCode();
            }
            catch
            {
            }
            // If reading either endpoint throws, the Line object's own hash code is used instead.
            return obj.GetHashCode();
        }
    }
}
