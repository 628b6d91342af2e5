using System;

using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class TransformationUtils
    {
        /// <summary>
        /// Moves an element by a vector (a zero vector makes the host recompute the instance);
        /// regenerate regenerates the document after. False when the host refuses the move.
        /// </summary>
        public static bool MoveElement(Element element, XYZ vector, bool regenerate)
        {
            try
            {
                ElementTransformUtils.MoveElement(element.Document, element.Id, vector);
                if (regenerate)
                {
                    element.Document.Regenerate();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
