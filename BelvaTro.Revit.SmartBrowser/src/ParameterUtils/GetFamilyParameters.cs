using Autodesk.Revit.DB;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    /// <summary>
    /// Reads family parameters' values of a family type.
    /// </summary>
    public static class GetFamilyParameters
    {
        /// <summary>
        /// The value as the host shows it; an element id as the element's name.
        /// </summary>
        public static string GetParameterValueAsString(Document doc, FamilyType type, FamilyParameter parameter)
        {
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    return type.AsValueString(parameter);
                case StorageType.Integer:
                    return type.AsInteger(parameter)?.ToString();
                case StorageType.ElementId:
                    ElementId id = type.AsElementId(parameter);
                    return id == null || id == ElementId.InvalidElementId ? string.Empty : doc.GetElement(id)?.Name;
                default:
                    return type.AsString(parameter);
            }
        }
    }
}
