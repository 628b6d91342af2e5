/*
 * Opens the cut-opening configuration window as a modal dialog through TMainWindow2Shower, keyed
 * by a fixed GUID string. Both static methods follow the same sequence. They skip everything if
 * the window is already open, then merge the ConfigTemplates.xaml resources into the form and
 * attach a ConfigManagerCutOpening built on the active document. Next they bind a configuration,
 * set the default size, icon and title, apply any saved window settings, hook the closing handler
 * and show the dialog. ShowForm returns the raw dialog result, and ShowFormForConfigEdit returns
 * the edited configuration on confirmation. Both return null if the window was already open.
 */
using BraveNo.CommonControls.UI.TreeConfiguration;
using System;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class TMainWindow2SCutOpeningShower : TMainWindow2Shower<ConfigurationTreeWindowVM>
    {
        /// <summary>
        /// Passes the same GUID key that both static methods use, so all three refer to one window.
        /// </summary>
        public TMainWindow2SCutOpeningShower(Autodesk.Revit.DB.Document doc, string activateConfiguration = "") : base("60166945-F6C8-46F0-AF09-9769F1C218A5")
        {
        }

        public static System.Nullable<bool> ShowForm(string title, ConfigurationTreeWindowVM nodes, Autodesk.Revit.UI.UIApplication uiApp, string helpURl)
        {
            var mainWindow = new TMainWindow2Shower<ConfigurationTreeWindowVM>("60166945-F6C8-46F0-AF09-9769F1C218A5");
            // When a window with this key is already open, nothing is built or shown, and null is
            // returned instead of a dialog result.
            if (!mainWindow.WasAlreadyOpened)
            {
                var templatesDictionary = new System.Windows.ResourceDictionary();
                templatesDictionary.Source = new System.Uri(@"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/ConfigTemplates/ConfigTemplates.xaml",
                    UriKind.RelativeOrAbsolute);

                mainWindow.Form.Resources.MergedDictionaries.Add(templatesDictionary);

                // No initial configuration is given and FormState is its default, so the manager
                // supplies the configuration that is bound next.
                mainWindow.ConfigManager = new ConfigManagerCutOpening(mainWindow.Form, uiApp.ActiveUIDocument.Document, null, default(BraveNo.Global.FormState));
                mainWindow.Form.DocHolder = new BraveNo.ElementExtentions.DocumentContainer(uiApp);

                mainWindow.Form.BindCurrentConfig(mainWindow.ConfigManager.GetCurentConfigVM());

                // The fixed size is assigned before the saved settings are applied, so saved
                // dimensions, when present, replace 1151 by 700.
                mainWindow.Form.Width = 1151;
                mainWindow.Form.Height = 700;

                mainWindow.Form.HelpUrl = helpURl;
                mainWindow.Form.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/Side/Cut16x16.png", UriKind.RelativeOrAbsolute));
                mainWindow.Form.Title = title;

                // Load last dimensions of opened window
                BraveNo.Common.UI.ConfigurableWindowSettings.Get("CutOpeningConfigWindowSettings.xml")?.ApplySettings(mainWindow.Form);

                // Subscribed before ShowDialog, which blocks until the window closes, so the
                // handler runs on that close.
                mainWindow.Form.Closing += BraveNo.Common.UI.ConfigurableWindowSettings.formCutOpeningConfiguration_Closing;
                // ShowDialog yields true or false here; null from this method only means the
                // window was already open.
                return mainWindow.Form.ShowDialog();
            }
            return null;
        }

        public static ConfigClassesVM.ConfigurationVM ShowFormForConfigEdit(string title, ConfigurationTreeWindowVM nodes, Autodesk.Revit.UI.UIApplication uiApp, string helpURl, ConfigClassesVM.ConfigurationVM initialConfig, BraveNo.Global.FormState formState)
        {
            var mainWindow = new TMainWindow2Shower<ConfigurationTreeWindowVM>("60166945-F6C8-46F0-AF09-9769F1C218A5");
            if (!mainWindow.WasAlreadyOpened)
            {
                var templatesDictionary = new System.Windows.ResourceDictionary();
                templatesDictionary.Source = new System.Uri(@"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/ConfigTemplates/ConfigTemplates.xaml",
                    UriKind.RelativeOrAbsolute);

                mainWindow.Form.Resources.MergedDictionaries.Add(templatesDictionary);

                // Unlike ShowForm, the caller's initial configuration and form state are handed to
                // the manager.
                mainWindow.ConfigManager = new ConfigManagerCutOpening(mainWindow.Form, uiApp.ActiveUIDocument.Document, initialConfig, formState);
                mainWindow.Form.DocHolder = new BraveNo.ElementExtentions.DocumentContainer(uiApp);

                // A supplied initialConfig is wrapped in a new ConfigurationTreeWindowVM;
                // otherwise the manager's current configuration is bound.
                mainWindow.Form.BindCurrentConfig((initialConfig != null) ? new ConfigurationTreeWindowVM(initialConfig) : mainWindow.ConfigManager.GetCurentConfigVM());

                mainWindow.Form.Width = 1151;
                mainWindow.Form.Height = 700;

                mainWindow.Form.HelpUrl = helpURl;
                mainWindow.Form.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/Side/Cut16x16.png", UriKind.RelativeOrAbsolute));
                mainWindow.Form.Title = title;

                // Load last dimensions of opened window
                var windowSettings = BraveNo.Common.UI.ConfigurableWindowSettings.Get("CutOpeningConfigWindowSettings.xml");
                if (windowSettings != null)
                {
                    windowSettings.ApplySettings(mainWindow.Form);
                }

                mainWindow.Form.Closing += BraveNo.Common.UI.ConfigurableWindowSettings.formCutOpeningConfiguration_Closing;

                var result = mainWindow.Form.ShowDialog();

                // Only an explicit true result returns a configuration; false or null from
                // ShowDialog falls through to null.
                if (result.HasValue && result.Value)
                {
                    // The value returned is SAS from the manager's current configuration after the
                    // dialog closes, not the initialConfig argument.
                    return mainWindow.ConfigManager.GetCurentConfigVM().SAS;
                }
            }
            // Null covers both a cancelled dialog and a window that was already open, so callers
            // cannot tell these cases apart.
            return null;
        }
    }
}
