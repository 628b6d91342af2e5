using System.IO;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Ac.Mui;
using BraveNo.ElementUtils.TypeCatalogUtilities;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    /// <summary>
    /// Writes the active family's types and type parameters to its type catalog, the .txt beside
    /// the family file; the family itself keeps its types.
    /// </summary>
    public class ExternalCommandExportFamilyToTypeCatalog
    {
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            if (!doc.IsFamilyDocument)
            {
                MessageBox.Show(Localization.GetString("messageExportOnlyInFamilyDoc"), ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            bool exported = false;
            if (FamilyUtility.CheckIfCategoryIsValidForTypeCatalogExport(doc.OwnerFamily.FamilyCategoryId))
            {
                // The catalog takes every type's values while the family drops all types but its
                // first; that removal is rolled back after the file is written.
                using (Transaction transaction = new Transaction(doc, ConfigAppDomain.GetComponentDisplayName()))
                {
                    transaction.Start();
                    TypeCatalogInfo typeCatalogInfo = TypeCatalogInfo.GenerateTypeCatalog(doc);
                    exported = typeCatalogInfo.AddTypeCatalogTypeAndRemoveAllOtherTypes() && typeCatalogInfo.Export();
                    transaction.RollBack();
                }
            }
            MessageBox.Show(
                exported ? string.Format(Localization.GetString("messageTypeCatalogExported"), Path.ChangeExtension(doc.PathName, ".txt")) : Localization.GetString("messageTypeCatalogNotExported"),
                ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, exported ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
            return exported ? Autodesk.Revit.UI.Result.Succeeded : Autodesk.Revit.UI.Result.Cancelled;
        }
    }
}
