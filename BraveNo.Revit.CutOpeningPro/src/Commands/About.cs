/*
 * Shows the add-in's About window from Revit: it picks the user interface language, prepares the
 * application domain with product data and the help address from EHelpWeb, restores the thread
 * culture, then passes the localized about text and package details to the about dialog. The
 * read-only transaction mode means Revit lets it change nothing in the model.
 */
using Ac.Gui.Controls;
using Ac.Mui;
using Ac.Products;
using Ac.Products.Licence;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.ReadOnly),
    Journaling(JournalingMode.NoCommandData)]
    public class About : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            // The language is set first because InitAppDomain on the next line receives it.
            Localization.Language = ConfigAppDomain.GetDesiredLanguage(CurrentPackage.InstalledPackage.Language);
            ConfigAppDomain.InitAppDomain(Localization.Language, Properties.Resources.ApplicationData_ProductC22, Properties.Resources.ApplicationData_SubProductC22, EHelpWeb.GetHelpURL());
            Ac.Mui.Utils.Culture.ResetCurrentCultureToOriginal();
            string message1 = Localization.GetString("labelAboutText");
            Manager.ShowAboutInfo(CurrentPackage.InstalledPackage, CurrentPackage.Package, CurrentComponentId.Id, message1, true);

            return Result.Succeeded;
        }
    }
}
