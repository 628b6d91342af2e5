/*
 * Looks up a family parameter described by ParameterData, trying its built-in parameter first and
 * falling back to its name.
 */
using Autodesk.Revit.DB;
using BraveNo.ElementUtils;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
namespace BelvaTro.SmartBrowser.DAL.ExtensionMethods
{
    public static class FamilyDocumentExtensions
    {


        /// <summary>
        /// Returns null when neither lookup matches or a lookup throws, because the exception is
        /// swallowed; a null pd also ends up as null.
        /// </summary>
        public static FamilyParameter GetParameter(this FamilyManager familyManager, ParameterData pd)
        {
            FamilyParameter parameter = null;
            try
            {
                if (pd.BuiltInParam != Autodesk.Revit.DB.BuiltInParameter.INVALID)
                {
                    parameter = familyManager.GetParameter(pd.BuiltInParam);
                }
                if (parameter == null)
                {
                    parameter = familyManager.GetParameter(pd.ParameterName);
                }
            }
            catch { }
            return parameter;
        }
    }
}
