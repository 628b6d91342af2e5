using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils
{
    /// <summary>
    /// Looks up the parameters of a family document.
    /// </summary>
    public static class FamilyManagerUtils
    {
        public static FamilyParameter GetParameter(this FamilyManager familyManager, string name)
        {
            return familyManager.get_Parameter(name);
        }

        public static FamilyParameter GetParameter(this FamilyManager familyManager, BuiltInParameter builtInParameter)
        {
            return familyManager.get_Parameter(builtInParameter);
        }
    }
}
