using System;
using System.Collections.Generic;
using Ac.Mui;
using Ac.Mui.Utils;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.Commands;
using BelvaTro.Revit.SmartBrowser.ExternalCommands;
using BelvaTro.Revit.SmartBrowser.Properties;

namespace BelvaTro.Revit.SmartBrowser.Core
{
    /// <summary>
    /// Runs one job of the add-in, chosen by the action key a command sets, and keeps its result.
    /// The caller sets uiApp and action before Start and reads Result after it.
    /// </summary>
    public class Core
    {
        /// <summary>
        /// Failed before dispatch; stays Failed for a key that names no job.
        /// </summary>
        public Result Result;

        public UIApplication uiApp;
        public string message;
        public ElementSet elements;

        public string action;
        public string actionParam;

        /// <summary>
        /// Names of the modeless forms now open (the internal and project browsers).
        /// </summary>
        internal static readonly HashSet<string> OpenModelessForms = new HashSet<string>();

        public static void OnModelessStart(string formName)
        {
            lock (OpenModelessForms) OpenModelessForms.Add(formName);
        }

        public static void OnModelessEnd(string formName)
        {
            lock (OpenModelessForms) OpenModelessForms.Remove(formName);
        }

        /// <summary>
        /// The language of the installed package (or the one the dock asks for) becomes the
        /// language of the add-in's strings; without package information English stays.
        /// </summary>
        public static void SetLocalization()
        {
            string language = "en";
            try
            {
                language = CurrentPackage.InstalledPackage.Language;
            }
            catch { }
            Localization.Language = ConfigAppDomain.GetDesiredLanguage(language);
        }

        /// <summary>
        /// Sets the app domain up for the add-in's libraries, then runs the job of the action key.
        /// </summary>
        public void Start()
        {
            Result = Result.Failed;
            if (elements == null) elements = new ElementSet();
            Culture.ResetCurrentCultureToOriginal();
            SetLocalization();
            ConfigAppDomain.InitAppDomain(
                Localization.Language,
                Resources.ApplicationData_ProductC70,
                Resources.ApplicationData_SubProductC70,
                EHelpWeb.GetHelpURL(),
                CurrentComponent.Component.DisplayName);
            ConfigAppDomain.SetComponentName(CurrentComponent.Component.Definition.Name);
            ConfigAppDomain.SetActiveFunction(action);

            switch (action)
            {
                case "PurgeFamily":
                    Result = ExternalCommandPurgeFamily.AGAExecute(uiApp, ref message, elements);
                    break;
                case "UpdateFamily":
                    Result = ExternalCommandUpdateFamilyWithParameter.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CommandSubCategoriesDataLoadConfiguration":
                    Result = ExternalCommandSubCategoriesDataLoadConfiguration.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CreateSharedParameters":
                    Result = ExternalCommandCreateSharedParameters.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CommandGeneralConfiguration":
                    Result = ExternalCommandGeneralConfiguration.AGAExecute(uiApp, ref message, elements);
                    break;
                case "BrowserOptions":
                    Result = ExternalCommandBrowserOptions.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CreateSubCategory":
                    Result = ExternalCommandCreateSubCategory.AGAExecute(uiApp, ref message, elements);
                    break;
                case "ExportImageForSell":
                    Result = ExternalCommandExportImageForSell.AGAExecute(uiApp, ref message, elements);
                    break;
                case "FamilyBrowser":
                    Result = new ExternalCommandFamilyBrowser().AGAExecute(uiApp, ref message, elements);
                    break;
                case "ProjectFamilyBrowser":
                    Result = ExternalCommandProjectFamilyBrowser.AGAExecute(uiApp, ref message, elements);
                    break;
                case "InternalFamilyBrowser":
                    Result = new ExternalCommandInternalFamilyBrowser().AGAExecute(uiApp, ref message, elements);
                    break;
                case "CommandModifyFamilies":
                    Result = ExternalCommandModifyFamilies.ModifyFamilies(uiApp, null);
                    break;
                case "CommandOpenAndModifyFamilies":
                    Result = ExternalCommandOpenAndModifyFamilies.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CommandUpdateFamiliesFromLibraryWithSmartFamilyBrowser":
                    Result = ExternalCommandUpdateFamiliesFromLibrary.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CommandUpgradeFamilies":
                    Result = ExternalCommandUpgradeFamilies.AGAExecute(uiApp, ref message, elements, false);
                    break;
                case "CommandUpgradeProjects":
                    Result = ExternalCommandUpgradeFamilies.AGAExecute(uiApp, ref message, elements, true);
                    break;
                case "CommandTransferUnits":
                    Result = ExternalCommandTransferUnits.AGAExecute(uiApp, ref message, elements);
                    break;
                case "CommandExportFamilyToTypeCatalog":
                    Result = ExternalCommandExportFamilyToTypeCatalog.AGAExecute(uiApp, ref message, elements);
                    break;
                default:
                    message = Localization.GetString("messageUnknownCommand", "No job answers this command.") + " " + action;
                    break;
            }
        }
    }
}
