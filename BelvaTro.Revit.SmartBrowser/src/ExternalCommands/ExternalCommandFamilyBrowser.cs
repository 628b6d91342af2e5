/*
 * Makes sure a usable data-load configuration exists, then launches the external family browser
 * executable as a separate process. The configuration is read from XMLDataLoadConfiguration.xml in
 * the product's application-data folder. If reading fails, or the stored path is empty or points
 * to a missing directory, a new configuration built from the default folder path is written back.
 * The process is started without waiting for it, so the command returns Succeeded at once.
 */
using System;
using System.IO;
using System.Diagnostics;

using BraveNo.Common;
using Ac.Mui;

using BelvaTro.Revit.SmartBrowser;

using BraveNo.Utilities.AppDomainUtils;

using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
using BelvaTro.Revit.SmartBrowser.Properties;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandFamilyBrowser
    {
        public Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            string loadLibraryExternal = string.Empty;
            DataLoadConfigurationFields confData = new DataLoadConfigurationFields();
            try
            {
                // Any deserialization failure, such as a missing or unreadable file, is treated
                // the same as having no configuration.
                confData = (DataLoadConfigurationFields)ApplicationData.DeserializeXml(confData.GetType(), "XMLDataLoadConfiguration.xml", Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
            }
            catch
            {
                confData = null;
            }
            string confLoadLibrary = string.Empty;
            // The three cases that trigger a reset are: nothing loaded, an empty Path, or a Path
            // whose directory does not exist.
            if (confData == null || (confData != null && string.IsNullOrEmpty(confData.Path)) || (confData != null && !string.IsNullOrEmpty(confData.Path) && !Directory.Exists(confData.Path)))
            {

                // The replacement configuration takes its path from ApplicationData.GetFolderPath
                // and is saved immediately, so the next run reads a valid file.
                confData = new DataLoadConfigurationFields(ApplicationData.GetFolderPath(Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70));
                ApplicationData.SerializeXml(confData, "XMLDataLoadConfiguration.xml", Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
            }
            else
            {
                try
                {
                    if (!string.IsNullOrEmpty(confData.Path) && !Directory.Exists(confData.Path))
                    {
                        confData = new DataLoadConfigurationFields(ApplicationData.GetFolderPath(Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70));
                        ApplicationData.SerializeXml(confData, "XMLDataLoadConfiguration.xml", Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
                    }
                }
                catch
                {
                    // If checking the directory throws, the configuration is also reset to the
                    // default path and saved.
                    confData = new DataLoadConfigurationFields(ApplicationData.GetFolderPath(Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70));
                    ApplicationData.SerializeXml(confData, "XMLDataLoadConfiguration.xml", Resources.ApplicationData_ProductC70, Resources.ApplicationData_SubProductC70);
                }
            }

            Process p = new Process();
            string loc = GetType().Assembly.Location;
            // The executable must sit next to this DLL; for example
            // ...\BelvaTro.Revit.SmartBrowser.dll becomes ...\BelvaTro.Revit.SmartBrowserExternal.exe.
            loc = loc.Replace("BelvaTro.Revit.SmartBrowser.dll", "BelvaTro.Revit.SmartBrowserExternal.exe");
            // The derived path and the "SMARTBROWSER_EXTERNAL" key are passed to
            // SBGlobalConstants.ExternalProgram. Its return value is the file that gets started.
            loc = SBGlobalConstants.ExternalProgram("SMARTBROWSER_EXTERNAL", loc);
            p.StartInfo.FileName = loc;
            p.StartInfo.CreateNoWindow = true;
            // Two arguments are passed: the installed package language, then the component display
            // name wrapped in quotes so a name containing spaces stays a single argument.
            p.StartInfo.Arguments = CurrentPackage.InstalledPackage.Language + " " + "\"" + CurrentComponent.Component.DisplayName + "\"";
            p.Start();
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
