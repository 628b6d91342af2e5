/*
 * Builds the dockable application menu for Revit: a Family Browsers group, edition-specific
 * configuration and create/modify groups, and a Help group, in that order. Every item names a
 * command class by its full type name together with the executing assembly's file path. Which
 * commands appear depends on Core.SmartBrowserVersion, and all captions come from SmartBrowserMui,
 * both used only after Core.SetAppInfoAndLocalization has run.
 */
using Ac.AppApi.Controllers.Interfaces;
using Ac.AppApi.Models.Menu;
using BelvaTro.SmartBrowser.Commands;
using BelvaTro.Revit.SmartBrowser.Commands;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Mui;
using BelvaTro.SmartBrowser.Properties;
using Autodesk.Revit.UI;
using System;
using System.Reflection;

namespace BelvaTro.SmartBrowser.Menu
{
    /// <summary>
    /// Serializable and derived from MarshalByRefObject, so a host in another application domain
    /// reaches it through a proxy rather than a copy.
    /// </summary>
    [Serializable]
    public class DocableAppLauncher : MarshalByRefObject, IDocableMenuCreator
    {
        public DocableAppLauncher()
        {
        }
        /// <summary>
        /// Builds a fresh DocableMenu on every call; groups are appended in display order.
        /// </summary>
        public DocableMenu CreateDocableAplicationMenus(UIApplication uiApp)
        {
            // Runs before any caption lookup or edition check below.
            Core.SetAppInfoAndLocalization();
            // Every menu item below receives this same path alongside its command's type name.
            string currentAssemblyPath = Assembly.GetExecutingAssembly().Location;

            DocableMenu extensionMenu = new DocableMenu();
            // The browser visibility toggle is added whatever the edition.
            DockableMenuItem mainCommandBrowser = new DockableMenuItem(typeof(cSmartBrowserVisibilityToggle).FullName, SmartBrowserMui.GetString("commandInternalFamilyBrowser", ""), currentAssemblyPath, typeof(cSmartBrowserVisibilityToggle).FullName, null);
            DocableMenuGroup MenuFamiliesBrowser = new DocableMenuGroup();
            MenuFamiliesBrowser.Definition.Text = SmartBrowserMui.GetString("groupFamilyBrowsers", "Family Browsers");
            MenuFamiliesBrowser.MenuItems.Add(mainCommandBrowser);
            extensionMenu.MenuGroups.Add(MenuFamiliesBrowser);

            // The external, project browser and abacus editions get the extra groups; any other
            // edition ends up with only Family Browsers and Help.
            if (Core.SmartBrowserVersion == SmartBrowserType.external || Core.SmartBrowserVersion == SmartBrowserType.projectBrowser
                || Core.SmartBrowserVersion == SmartBrowserType.abacusEdition)
            {
                // Joins the Family Browsers group after the visibility toggle rather than forming
                // its own group.
                DockableMenuItem commandProjectBrowser = new DockableMenuItem(typeof(CommandProjectFamilyBrowser).FullName, SmartBrowserMui.GetString("commandProjectFamilyBrowser", ""), currentAssemblyPath, typeof(CommandProjectFamilyBrowser).FullName, null);
                MenuFamiliesBrowser.MenuItems.Add(commandProjectBrowser);

                // General Configuration group with a single item for subcategory data loading.
                DocableMenuGroup MenuConfiguration = new DocableMenuGroup();
                MenuConfiguration.Definition.Text = SmartBrowserMui.GetString("commandGeneralConfiguration", "");
                DockableMenuItem commandSubCategoriesDataLoadConfiguration = new DockableMenuItem(typeof(CommandSubCategoriesDataLoadConfiguration).FullName, SmartBrowserMui.GetString("commandSubCategoriesDataLoadConfiguration", ""), currentAssemblyPath, typeof(CommandSubCategoriesDataLoadConfiguration).FullName, null);
                MenuConfiguration.MenuItems.Add(commandSubCategoriesDataLoadConfiguration);
                extensionMenu.MenuGroups.Add(MenuConfiguration);

                DocableMenuGroup MenuCreateModify = new DocableMenuGroup();
                MenuCreateModify.Definition.Text = SmartBrowserMui.GetString("labelCreateModify", "Create/Modify");

                // Declared outside the edition check so they stay null unless the abacus edition
                // fills them.
                DockableMenuItem commandModifyFamilies = null;
                DockableMenuItem commandOpenAndModifyFamilies = null;
                if (Core.SmartBrowserVersion == SmartBrowserType.abacusEdition)
                {
                    commandModifyFamilies = new DockableMenuItem(typeof(CommandModifyFamilies).FullName, SmartBrowserMui.GetString("CommandModifyFamilies", ""), currentAssemblyPath, typeof(CommandModifyFamilies).FullName, null);
                    MenuCreateModify.MenuItems.Add(commandModifyFamilies);
                    commandOpenAndModifyFamilies = new DockableMenuItem(typeof(CommandOpenAndModifyFamilies).FullName, SmartBrowserMui.GetString("CommandOpenAndModifyFamilies", ""), currentAssemblyPath, typeof(CommandOpenAndModifyFamilies).FullName, null);
                    MenuCreateModify.MenuItems.Add(commandOpenAndModifyFamilies);
                }

                // Added for all three editions that reach this branch.
                DockableMenuItem commandUpdateFamilies = new DockableMenuItem(typeof(CommandUpdateFamiliesFromLibrary).FullName, SmartBrowserMui.GetString("CommandUpdateFamiliesFromLibrary", ""), currentAssemblyPath, typeof(CommandUpdateFamiliesFromLibrary).FullName, null);
                MenuCreateModify.MenuItems.Add(commandUpdateFamilies);

                // Abacus-only commands are inserted between Update Families and Create
                // Subcategory, so item order within the group differs by edition.
                if (Core.SmartBrowserVersion == SmartBrowserType.abacusEdition)
                {
                    DockableMenuItem commandTransferUnits = new DockableMenuItem(typeof(CommandTransferUnits).FullName, SmartBrowserMui.GetString("CommandTransferUnits", ""), currentAssemblyPath, typeof(CommandTransferUnits).FullName, null);
                    MenuCreateModify.MenuItems.Add(commandTransferUnits);
                    DockableMenuItem commandUpgradeFamilies = new DockableMenuItem(typeof(CommandUpgradeFamilies).FullName, SmartBrowserMui.GetString("CommandUpgradeFamilies", ""), currentAssemblyPath, typeof(CommandUpgradeFamilies).FullName, null);
                    MenuCreateModify.MenuItems.Add(commandUpgradeFamilies);
                    DockableMenuItem commandUpgradeProjects = new DockableMenuItem(typeof(CommandUpgradeProjects).FullName, SmartBrowserMui.GetString("CommandUpgradeProjects", ""), currentAssemblyPath, typeof(CommandUpgradeProjects).FullName, null);
                    MenuCreateModify.MenuItems.Add(commandUpgradeProjects);
                }

                DockableMenuItem commandCreateSubCategory = new DockableMenuItem(typeof(cCreateSubCategory).FullName, SmartBrowserMui.GetString("commandCreateSubCategory", ""), currentAssemblyPath, typeof(cCreateSubCategory).FullName, null);
                MenuCreateModify.MenuItems.Add(commandCreateSubCategory);

                // For the abacus edition the group ends with eight items: modify, open and modify,
                // update, transfer units, upgrade families, upgrade projects, create subcategory
                // and create shared parameters; the other two editions get only update and create
                // subcategory.
                if (Core.SmartBrowserVersion == SmartBrowserType.abacusEdition)
                {
                    DockableMenuItem commandCreateSharedParameters = new DockableMenuItem(typeof(CommandCreateSharedParameters).FullName, SmartBrowserMui.GetString("commandCreateSharedParameters", ""), currentAssemblyPath, typeof(CommandCreateSharedParameters).FullName, null);
                    MenuCreateModify.MenuItems.Add(commandCreateSharedParameters);
                }

                // The group is attached only when it holds items, so an empty Create/Modify
                // heading is never shown.
                if (MenuCreateModify.MenuItems != null && MenuCreateModify.MenuItems.Count > 0)
                {
                    extensionMenu.MenuGroups.Add(MenuCreateModify);
                }
            }

            // Help and About are added for every edition and are the only items given a 16x16
            // icon; all others pass null.
            DockableMenuItem commandHelp = new DockableMenuItem(typeof(cEHelpWeb).FullName, SmartBrowserMui.GetString("commandHelp", ""), currentAssemblyPath,
                typeof(cEHelpWeb).FullName, Resources.icon_16x16_help);
            DockableMenuItem commandAbout = new DockableMenuItem(typeof(cAbout).FullName, SmartBrowserMui.GetString("commandAbout", ""), currentAssemblyPath,
                typeof(cAbout).FullName, Resources.icon_16x16_about1);
            DocableMenuGroup MenuHelp = new DocableMenuGroup();
            MenuHelp.Definition.Text = SmartBrowserMui.GetString("labelHelp", "Help");
            MenuHelp.MenuItems.Add(commandHelp);
            MenuHelp.MenuItems.Add(commandAbout);
            // Help is appended last, so it always follows whatever groups the edition produced.
            extensionMenu.MenuGroups.Add(MenuHelp);

            return extensionMenu;
        }
    }
}
