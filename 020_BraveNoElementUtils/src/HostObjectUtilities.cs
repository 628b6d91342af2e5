using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class HostObjectUtilities
    {
        /// <summary>
        /// The thickness of a wall, floor, roof or ceiling (its type's layers); 0 for other
        /// elements.
        /// </summary>
        public static double GetHostThickness(this Element host)
        {
            if (host is Wall wall)
            {
                return wall.Width;
            }
            if (host is HostObject)
            {
                return (host.Document.GetElement(host.GetTypeId()) as HostObjAttributes)?.GetCompoundStructure()?.GetWidth() ?? 0;
            }
            return 0;
        }

        /// <summary>
        /// The total width of the layers of the wall's type.
        /// </summary>
        public static double GetCompoundThicknessFromLayers(this Wall wall)
        {
            return (wall?.Document.GetElement(wall.GetTypeId()) as HostObjAttributes)?.GetCompoundStructure()?.GetWidth() ?? 0;
        }
    }
}
