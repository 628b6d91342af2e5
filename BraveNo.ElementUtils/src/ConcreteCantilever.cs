/*
 * Holds a curve together with an offset distance as a plain pair.
 */
using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public class ConcreteCantilever
    {
        public Curve Line { get; set; }
        public double Offset { get; set; }
    }
}
