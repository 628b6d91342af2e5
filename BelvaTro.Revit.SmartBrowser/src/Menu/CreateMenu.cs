using System;
using System.Drawing;
using System.Reflection;
using Ac.Mui;
using Autodesk.Revit.UI;
using BraveNo.Revit.Extentions.AppVerCheckUtils;
using BraveNo.Utilities;
using EldeMex.Menu;
using BelvaTro.Revit.SmartBrowser.Applications;
using BelvaTro.Revit.SmartBrowser.Commands;
using BelvaTro.Revit.SmartBrowser.Properties;

namespace BelvaTro.Revit.SmartBrowser.Menu
{
    /// <summary>
    /// Builds the ribbon panel for the edition StartUp's switches name: the browser pull-down (the
    /// browsers and their options) for all, the library and subcategory commands unless Free, the
    /// family jobs for Power, the image for sale where the shop's tabs show, help and (when a later
    /// build exists) the update page.
    /// </summary>
    internal class CreateMenu
    {
        /// <summary>
        /// Set by StartUp before Create; only then is the version service asked.
        /// </summary>
        public static bool InitializedFromRevitStartUp = false;

        public static void Create(UIControlledApplication application)
        {
            string path = Assembly.GetExecutingAssembly().Location;
            bool update = InitializedFromRevitStartUp && CheckForUpdate();

            Panel panel = new Panel(CurrentComponent.Component.Definition.Id, CurrentComponent.Component.DisplayName);
            if (StartUp.Free)
            {
                MenuCreator.Create(application, panel);
            }
            else
            {
                MenuCreator.Create(application, panel,
                    CurrentPackage.Package.Parameters.GetValue("RibbonTabName"),
                    CurrentComponent.Component.Parameters.GetValue("RibbonTabName"));
            }

            // The browser pull-down
            DropDownButton mainButton = new DropDownButton();
            CurrentComponent.SetBitmapForMainButton(mainButton, update);
            PulldownButtonData browserData = new PulldownButtonData("SmartBrowser", CurrentComponent.Component.DisplayName);
            SetImages(browserData, mainButton.LargeImage);
            PulldownButton browser = panel.CreatedPanel.AddItem(browserData) as PulldownButton;
            browser.AddPushButton(ButtonData(typeof(CommandFamilyBrowser), "commandFamilyBrowser", path));
            browser.AddPushButton(ButtonData(typeof(CommandInternalFamilyBrowser), "commandInternalFamilyBrowser", path));
            browser.AddPushButton(ButtonData(typeof(CommandProjectFamilyBrowser), "commandProjectFamilyBrowser", path));
            if (StartUp.IncludeFamilyReload)
            {
                browser.AddPushButton(ButtonData(typeof(CommandUpdateFamiliesFromLibrary), "CommandUpdateFamiliesFromLibrary", path));
            }
            browser.AddPushButton(ButtonData(typeof(CommandBrowserOptions), "commandBrowserOptions", path));

            if (!StartUp.Free && StartUp.IncludeSubCategories)
            {
                panel.CreatedPanel.AddSeparator();
                panel.CreatedPanel.AddItem(ButtonData(typeof(CommandSubCategoriesDataLoadConfiguration), "commandSubCategoriesDataLoadConfiguration", path));
            }

            if (StartUp.ProSB)
            {
                panel.CreatedPanel.AddSeparator();
                panel.CreatedPanel.AddStackedItems(
                    ButtonData(typeof(CommandModifyFamilies), "CommandModifyFamilies", path),
                    ButtonData(typeof(CommandOpenAndModifyFamilies), "CommandOpenAndModifyFamilies", path));
            }

            if (StartUp.IncludeCreateSharedParameters)
            {
                panel.CreatedPanel.AddStackedItems(
                    ButtonData(typeof(CommandCreateSharedParameters), "commandCreateSharedParameters", path),
                    ButtonData(typeof(CommandTransferUnits), "CommandTransferUnits", path));
            }

            if (!StartUp.HidePurge)
            {
                panel.CreatedPanel.AddItem(ButtonData(typeof(CommandPurgeFamily), "commandPurgeFamily", path));
            }

            // Everything after this goes to the slide-out
            panel.CreatedPanel.AddSlideOut();
            if (StartUp.ProSB)
            {
                panel.CreatedPanel.AddStackedItems(
                    ButtonData(typeof(CommandUpgradeFamilies), "CommandUpgradeFamilies", path),
                    ButtonData(typeof(CommandUpgradeProjects), "CommandUpgradeProjects", path));
            }
            // The image for sale goes with the shop's tabs, which HideTabs hides.
            if (!StartUp.HideTabs)
            {
                panel.CreatedPanel.AddItem(ButtonData(typeof(CommandExportImageForSell), "commandExportImageForSell", path));
            }
            PushButtonData help = ButtonData(typeof(EHelpWeb), "commandHelp", path);
            PushButtonData configuration = ButtonData(typeof(CommandGeneralConfiguration), "commandGeneralConfiguration", path);
            if (update)
            {
                panel.CreatedPanel.AddStackedItems(help, configuration, ButtonData(typeof(commandUpdate), "commandUpdate", path));
            }
            else
            {
                panel.CreatedPanel.AddStackedItems(help, configuration);
            }
        }

        private static PushButtonData ButtonData(Type command, string textKey, string path)
        {
            PushButtonData data = new PushButtonData(command.FullName, Localization.GetString(textKey), path, command.FullName);
            data.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile, EHelpWeb.GetHelpURL()));
            SetImages(data, Resources.Browser16);
            return data;
        }

        /// <summary>
        /// The ribbon takes WPF images, which cannot be made where WPF is missing: the button then
        /// keeps none.
        /// </summary>
        private static void SetImages(ButtonData data, Image image)
        {
            try
            {
                SetImageSources(data, image);
            }
            catch { }
        }

        private static void SetImageSources(ButtonData data, Image image)
        {
            data.Image = ImageUtils.BitmapToImageSource(image);
            data.LargeImage = ImageUtils.BitmapToImageSource(image);
        }

        /// <summary>
        /// Asks the version service for a later build; the download page it names goes to
        /// commandUpdate. Any failure means no update.
        /// </summary>
        private static bool CheckForUpdate()
        {
            try
            {
                string url = commandUpdate.UpdateUrl;
                bool updateRequired = VersionCheck.IsUpdateRequiredForCurrentBuild(
                    CurrentComponent.Component.Parameters.GetValue("AppShortName"),
                    ref url,
                    CurrentPackage.Package.Definition.Id,
                    CurrentPackage.Package.VersionMinor,
                    CurrentPackage.Package.Definition.VersionMajor,
                    CurrentPackage.Package.VersionBuild);
                commandUpdate.UpdateUrl = url;
                return updateRequired;
            }
            catch
            {
                return false;
            }
        }
    }
}
