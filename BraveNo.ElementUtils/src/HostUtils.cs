using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    public static class HostUtils
    {
        /// <summary>
        /// The host of a hosted family instance (a door's wall); null for other elements.
        /// </summary>
        public static Element GetHost(this Element element)
        {
            return (element as FamilyInstance)?.Host;
        }

        public static Element GetHostElement(this Element element)
        {
            return GetHost(element);
        }
    }
}
