using Ac.Mui;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.Properties;
using BelvaTro.SmartBrowser.Commands;
using BelvaTro.SmartBrowser.Models;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.SmartBrowser
{
    /// <summary>
    /// The dockable browser's edition and application set-up.
    /// </summary>
    public static class Core
    {
        /// <summary>
        /// The edition the package installs (its InstallationType): FreeSmart is Free, ProSimple
        /// Simple, any other Power.
        /// </summary>
        public static SmartBrowserType SmartBrowserVersion
        {
            get
            {
                try
                {
                    switch (InstallationTypeManager.GetInstallationType(CurrentPackage.Package.Parameters.GetValue("InstallationType")))
                    {
                        case InstallationTypeManager.InstallationType.FreeSmart: return SmartBrowserType.Free;
                        case InstallationTypeManager.InstallationType.ProSimple: return SmartBrowserType.Simple;
                    }
                }
                catch
                {
                }
                return SmartBrowserType.Power;
            }
        }

        /// <summary>
        /// The language of the installed package and the app domain's data folders, help address and
        /// component name.
        /// </summary>
        public static void SetAppInfoAndLocalization()
        {
            Revit.SmartBrowser.Core.Core.SetLocalization();
            ConfigAppDomain.InitAppDomain(Localization.Language, Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70,
                                          cEHelpWeb.GetHelpURL(), CurrentComponent.Component.DisplayName);
            ConfigAppDomain.SetComponentName(CurrentComponent.Component.Definition.Name);
        }
    }
}
