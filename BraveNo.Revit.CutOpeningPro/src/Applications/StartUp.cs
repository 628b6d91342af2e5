/*
 * Revit entry point for the add-in: on startup it restores the culture, checks the installed
 * package, sets the UI language and builds the ribbon through CreateMenu; shutdown does nothing.
 */
using Autodesk.Revit.Attributes;
using Ac.Mui.Utils;

namespace BraveNo.Revit.CutOpeningPro.Applications
{
    using Ac.Mui;
    using Autodesk.Revit.UI;

    [TransactionAttribute(TransactionMode.Manual)]
    public class StartUp : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            Culture.ResetCurrentCultureToOriginal();
            var checkResult = CheckCurrentPackageAndSoftware.Check();

            // If the check fails, Failed is returned before any ribbon is built.
            if (!checkResult)
            {
                return Result.Failed;
            }

            Localization.Language = BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage(CurrentPackage.InstalledPackage.Language);

            // Must precede Create so CreateRibbon runs the version check and can add the update
            // button.
            Menu.CreateMenu.InitializedFromRevitStartUp = true;
            Menu.CreateMenu.Create(application);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }
}
