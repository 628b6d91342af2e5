/*
 * Stores and reads string settings as named data slots on the current AppDomain, so a value set by
 * one component can be read by any other code in that domain. SetValue and GetValue are the only
 * members that touch AppDomain data, and most other members wrap one fixed key. Reads fall back to
 * a supplied default when the slot is empty or the call throws, and write errors are ignored.
 * InitAppDomain writes the product folder names that ApplicationData reads, so it must run before
 * those path lookups reflect the configured names.
 */
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System;
using System.Windows;

using Ac.ProgressBar;
using Ac.Gui.Controls;

namespace BelvaTro.Utilities.AppDomainUtils
{
    public class ConfigAppDomain
    {
        /// <summary>
        /// AppDomain key that holds the desired two-letter language; it is public and writable, so
        /// changing it redirects both SetDesiredLanguage and GetDesiredLanguage.
        /// </summary>
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";

        /// <summary>
        /// Metric or Imperial Domain Key from SmartD
        /// </summary>
        public static string SmartDockVendorPanelNameDomainKey = "SmartDockVendorPanelName";

        /// <summary>
        /// Dock Key from SmartD
        /// </summary>
        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";

        /// <summary>
        /// Reads the LibraryPathFull key, which is separate from the LibraryPath key used by the
        /// setter and getter below; returns an empty string when unset.
        /// </summary>
        public static string GetComponentLibaryPathToMetricOrImperial ()
        {
            return GetValue ("PelreLiaRevitBidExtentionsC70.LibraryPathFull", "").ToString ();
        }

        /// <summary>
        /// Stores the path under the LibraryPath key that GetComponentLibaryPath reads.
        /// </summary>
        public static void SetComponentLibaryPath (string path)
        {
            try {

                SetValue ("PelreLiaRevitBidExtentionsC70.LibraryPath",  path);


            } catch {

            }


        }

        public static string GetComponentLibaryPath ()
        {
            return GetValue ("PelreLiaRevitBidExtentionsC70.LibraryPath", "").ToString ();

        }

        /// <summary>
        /// Domain-level library path, kept under a key separate from the component path.
        /// </summary>
        public static void SetComponentLibaryPathDomain (string path)
        {
            try {

                SetValue ("BelvaTro.Domain.LibraryPath", path);


            } catch {

            }


        }

        public static string GetComponentLibaryPathDomain ()
        {
            try {

                return GetValue ("BelvaTro.Domain.LibraryPath", "").ToString ();

            } catch {

            }
            return "";

        }




        /// <summary>
        /// Returns the data-folder path stored under its key, or an empty string when it is unset.
        /// </summary>
        public static string GetComponentDataFolderPathDomain ()
        {
            try {
                return GetValue ("Ac.Domain.DataFolderPath", "").ToString ();
            } catch {

            }
            return "";

        }



        /// <summary>
        /// Central writer: stores the string in the current AppDomain's data slot named by code,
        /// replacing any earlier value; errors are ignored.
        /// </summary>
        public static void SetValue (string code, string value)
        {
            try {
                AppDomain.CurrentDomain.SetData (code, value);
            } catch {

            }
        }


        /// <summary>
        /// Central reader: a missing slot (null) or any exception yields defaulValue, and a
        /// non-string value is returned through ToString.
        /// </summary>
        public static string GetValue (string code, string defaulValue)
        {
            try {
                object value = AppDomain.CurrentDomain.GetData (code);
                if (value != null) {
                    return value.ToString ();
                } else {
                    return defaulValue;
                }
            } catch {
                return defaulValue;
            }
        }


        /// <summary>
        /// Initialize the AppDomain - e.g. languague...
        /// </summary>
        /// <param name="LocalizationLanguage"></param>
        /// <param name="ApplicationData_ProductC70"></param>
        /// <param name="ApplicationData_SubProductC70"></param>
        /// <param name="HelpURL"></param>
        public static void InitAppDomain (string LocalizationLanguage, string ApplicationData_ProductC70, string ApplicationData_SubProductC70, string HelpURL)
        {

            // Writes the language, help URL and both product folder names, then hides the progress
            // cancel button and clears the active function. An exception from
            // Progress.HideCancelButton skips the active-function reset, because both sit in the
            // same try.
            try {
                ConfigAppDomain.SetValue ("PelreLiaRevitBidExtentionsC70.LocalizationLanguage",  LocalizationLanguage);

                ConfigAppDomain.SetValue ("PelreLiaRevitBidExtentionsC70.HelpURL",  HelpURL);

                ConfigAppDomain.SetValue ("ApplicationData_ProductC70",  ApplicationData_ProductC70);

                ConfigAppDomain.SetValue ("ApplicationData_SubProductC70",  ApplicationData_SubProductC70);

                Progress.HideCancelButton ();

                SetValue ("PelreLiaRevitBidExtentionsC70.ActiveFunction", "");

            } catch (Exception) {

            }
        }

        /// <summary>
        /// Runs the four-argument initialisation and then stores the component display name.
        /// </summary>
        public static void InitAppDomain (string LocalizationLanguage, string ApplicationData_ProductC70, string ApplicationData_SubProductC70, string HelpURL, string ComponentDisplayName)
        {
            InitAppDomain (LocalizationLanguage, ApplicationData_ProductC70, ApplicationData_SubProductC70, HelpURL);

            SetComponentDisplayName (ComponentDisplayName);
        }

        public static void SetComponentDisplayName (string ComponentDisplayName)
        {
            SetValue ("PelreLiaRevitBidExtentionsC70.ComponentDisplayName", ComponentDisplayName);
        }

        public static void SetComponentName(string componentName)
        {
            SetValue("PelreLiaRevitBidExtentionsC70.ComponentName", componentName);
        }


        public static string GetComponentDisplayName ()
        {
            return GetValue ("PelreLiaRevitBidExtentionsC70.ComponentDisplayName", "").ToString ();

        }

        public static void SetActiveFunction (string value)
        {
            SetValue ("PelreLiaRevitBidExtentionsC70.ActiveFunction", value);

        }
        public static string GetActiveFunction ()
        {
            return GetValue ("PelreLiaRevitBidExtentionsC70.ActiveFunction", "").ToString ();

        }

        /// <summary>
        /// Falls back to a fixed default name, not an empty string, when no component name is set.
        /// </summary>
        public static string GetComponentName()
        {
            return GetValue("PelreLiaRevitBidExtentionsC70.ComponentName", "tools4revit").ToString();

        }

        public static void SetDisplayVersion(string displayVersion)
        {
            SetValue("PelreLiaRevitBidExtentionsC70.DisplayVersion", displayVersion);
        }
        public static string GetDisplayVersion()
        {
            return GetValue("PelreLiaRevitBidExtentionsC70.DisplayVersion", "").ToString();

        }

        public static void SetComponentProgramDataForlder(string programDataForlder)
        {
            SetValue("PelreLiaRevitBidExtentionsC70.ProgramDataForlder", programDataForlder);
        }
        public static string GetComponentProgramDataForlder()
        {
            return GetValue("PelreLiaRevitBidExtentionsC70.ProgramDataForlder", "").ToString();

        }


        /// <summary>
        /// Show the help webpage - e.g. Button click in the UIRibbon
        /// </summary>
        public static void ShowHelp ()
        {
            // Opens the stored help URL through HttpLinkLauncher; any failure is ignored, so the
            // click raises no error.
            try {
                string url = GetHelpUrl ();
                if (url != null) {
                    HttpLinkLauncher.OpenLink (url);

                }
            } catch (Exception) {

            }
        }

        public static string GetHelpUrl (string defaultValue = "")
        {
            return GetValue ("PelreLiaRevitBidExtentionsC70.HelpURL", defaultValue);

        }

        #region region for libraryunit

        /// <summary>
        /// Stores the library unit type under its own key; the getter returns an empty string when
        /// it is unset.
        /// </summary>
        public static void SetComponentLibraryUnitType (string unitType)
        {
            try {

                SetValue ("Ac.RevitTRME.Extentions.LibraryUnitType", unitType);
            } catch {

            }
        }
        public static string GetComponentLibraryUnitType ()
        {

            try {
                return GetValue ("Ac.RevitTRME.Extentions.LibraryUnitType", "");

            } catch {

            }
            return "";

        }

        #endregion

        /// <summary>
        /// Finds the component parameter keyed AppGuid and, if it has a value, reads the AppDomain
        /// slot named by that value plus HelpUrl; a value X gives key XHelpUrl. A missing
        /// parameter, an empty value or an exception returns an empty string.
        /// </summary>
        public static string GetHelpAdress(Ac.Products.Component component)
        {
            try
            {
                Ac.Products.Parameter appGuidParameter = component.Parameters.Find(x => x.Key == "AppGuid");

                if (appGuidParameter != null && !string.IsNullOrWhiteSpace(appGuidParameter.Value))
                {
                    string helpKeyBase = GetValue(appGuidParameter.Value + "HelpUrl", "");
                    if(!string.IsNullOrWhiteSpace(helpKeyBase))
                    {
                        return helpKeyBase;
                    }
                }
            }
            catch
            {

            }
            return string.Empty;
        }

        /// <summary>
        /// Null, empty or whitespace input is stored as en.
        /// </summary>
        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            if(string.IsNullOrWhiteSpace(twoLetterIsoLanguage))
            {
                twoLetterIsoLanguage = "en";
            }
            SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }

        public static string GetDesiredLanguage(string defaultValue)
        {
            return GetValue(DesiredLanguageDomainKey, defaultValue);
        }

        /// <summary>
        /// For TOOLS4BIM 2024 - the parameter Dock Option needs to be taken at the beginning
        /// </summary>
        /// <returns></returns>
        public static string GetDockVendorDomainValue(string defaultValue)
        {
            return GetValue(ConfigAppDomain.SmartDockVendorDomainKey, defaultValue);
        }

        /// <summary>
        /// Revit Panelname obtained  by SmartDock and metic or imperial
        /// </summary>
        /// <returns></returns>
        public static string GetPanelNameBySmartDock()
        {
            // Falls back to a fixed panel name when nothing is stored under the panel-name key.
            return GetValue(ConfigAppDomain.SmartDockVendorPanelNameDomainKey, "TOOLS 4 BIM");
        }
    }
}
