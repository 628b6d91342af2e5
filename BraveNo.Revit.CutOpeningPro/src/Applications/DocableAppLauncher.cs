/*
 * Builds the dockable-menu description of the add-in's commands for a host that asks through
 * IDocableMenuCreator. CreateDocableAplicationMenus sets the UI language first, then fills one
 * DocableMenu with up to three groups of DockableMenuItem entries. Each entry points at a command
 * class in this assembly by its full type name. GlobalParametersOpenings.PRO decides which extra
 * commands appear and whether the configuration group exists, the same switch CreateMenu uses for
 * the ribbon.
 */
using System;
using Ac.AppApi.Models.Menu;

namespace BraveNo.Revit.CutOpeningPro.Applications
{
    using Ac.Mui;
    using Ac.Mui.Utils;
    using Commands;
    using Properties;
    using Autodesk.Revit.UI;

    /// <summary>
    /// Deriving from MarshalByRefObject lets a caller in another AppDomain use this instance
    /// through a proxy.
    /// </summary>
    [Serializable()]
    public class DocableAppLauncher : MarshalByRefObject, Ac.AppApi.Controllers.Interfaces.IDocableMenuCreator
    {
        /// <summary>
        /// Returns a new menu on each call, ordered Create/Modify, then Configuration (PRO only),
        /// then Help. Without PRO there are two groups holding 3 and 2 items; with PRO there are
        /// three groups holding 7, 3 and 2 items.
        /// </summary>
        public DocableMenu CreateDocableAplicationMenus(UIApplication uiApp)
        {
            // The language must be set before any Localization.GetString call below, or labels
            // would resolve in whatever language was active before; ConfigAppDomain derives it
            // from the installed package's language.
            Localization.Language = BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetDesiredLanguage(CurrentPackage.InstalledPackage.Language);
            // Every item points at this same assembly file, so the host loads the command classes
            // from here.
            var assembly = System.Reflection.Assembly.GetExecutingAssembly().Location;

            DocableMenu docableAppMenuGroup = new DocableMenu();

            DocableMenuGroup documentationMenu = new DocableMenuGroup();
            documentationMenu.Definition.Text = Localization.GetString("labelCreateModify", "Create/Modify");

            // Each item uses the command type's full name both as its identifier and as the class
            // to run, so each identifier is unique per command and tied to its class.
            DockableMenuItem mainButton = new DockableMenuItem(typeof(CommandReadElements).FullName,
                Localization.GetString("commandReadElements"),
                assembly,
                typeof(CommandReadElements).FullName);
            documentationMenu.MenuItems.Add(mainButton);

            DockableMenuItem pushButton = new DockableMenuItem(typeof(CommandInsertModifyOpenings).FullName,
                Localization.GetString("CommandInsertModifyOpenings"),
                assembly,
                typeof(CommandInsertModifyOpenings).FullName);
            documentationMenu.MenuItems.Add(pushButton);

            DockableMenuItem pushButton2 = new DockableMenuItem(typeof(CommandDeleteAllOpenings).FullName,
                Localization.GetString("CommandDeleteAllOpenings"),
                assembly,
                typeof(CommandDeleteAllOpenings).FullName);
            documentationMenu.MenuItems.Add(pushButton2);

            // The other four Create/Modify commands exist only in the PRO build; otherwise the
            // group keeps just the three commands above.
            if (GlobalParametersOpenings.PRO)
            {
                DockableMenuItem pushButton4 = new DockableMenuItem(typeof(commandMepOpeningsRevision).FullName,
                    Localization.GetString("commandMepOpeningsRevision"),
                    assembly,
                    typeof(commandMepOpeningsRevision).FullName);
                documentationMenu.MenuItems.Add(pushButton4);


                DockableMenuItem pushButton3 = new DockableMenuItem(typeof(CommandJoinUnjoinOpenings).FullName,
                    Localization.GetString("commandJoinUnjoinOpenings"),
                    assembly,
                    typeof(CommandJoinUnjoinOpenings).FullName);
                documentationMenu.MenuItems.Add(pushButton3);


                var pushButton5 = new DockableMenuItem(typeof(CommandInsertUpdateFireDampers).FullName,
                    Localization.GetString("commandInsertUpdateDuctAccesories"),
                    assembly,
                    typeof(CommandInsertUpdateFireDampers).FullName);
                documentationMenu.MenuItems.Add(pushButton5);


                var pushButtonStructOpenings = new DockableMenuItem(typeof(commandInsertUpdateStructuralOpenings).FullName,
                    Localization.GetString("commandInsertUpdateStructuralOpenings"),
                    assembly,
                    typeof(commandInsertUpdateStructuralOpenings).FullName);
                documentationMenu.MenuItems.Add(pushButtonStructOpenings);
            }
            // Added before the optional configuration group, so Create/Modify stays first in the
            // returned menu.
            docableAppMenuGroup.MenuGroups.Add(documentationMenu);
            // The configuration group and its three settings commands are created and added only
            // in the PRO build.
            if (GlobalParametersOpenings.PRO)
            {
                DocableMenuGroup configurationMenu = new DocableMenuGroup();
                configurationMenu.Definition.Text = Localization.GetString("labelConfiguration", "Configuration");

                DockableMenuItem pushButton2_1 = new DockableMenuItem(typeof(CommandConfiguration).FullName,
                    Localization.GetString("commandConfiguration"),
                    assembly,
                    typeof(CommandConfiguration).FullName);
                configurationMenu.MenuItems.Add(pushButton2_1);

                DockableMenuItem pushButton2_2 = new DockableMenuItem(typeof(CommandMapTypesToDuctAccesories).FullName,
                    Localization.GetString("commandMapTypesToDuctAccesories"),
                    assembly,
                    typeof(CommandMapTypesToDuctAccesories).FullName);
                configurationMenu.MenuItems.Add(pushButton2_2);

                DockableMenuItem pushButton2_3 = new DockableMenuItem(typeof(CommandStructuralOpeningsConfig).FullName,
                    Localization.GetString("CommandStructuralOpeningsConfig"),
                    assembly,
                    typeof(CommandStructuralOpeningsConfig).FullName);
                configurationMenu.MenuItems.Add(pushButton2_3);

                docableAppMenuGroup.MenuGroups.Add(configurationMenu);

            }

            // Help and About are the only items here given explicit 16x16 icons; the other entries
            // pass no image.
            DockableMenuItem pushButton5_1 = new DockableMenuItem(typeof(EHelpWeb).FullName, Localization.GetString("commandHelp"), assembly, typeof(EHelpWeb).FullName, Properties.Resources.icon_16x16_Help);
            DockableMenuItem pushButton5_2 = new DockableMenuItem(typeof(About).FullName, Localization.GetString("commandAbout"), assembly, typeof(About).FullName, Resources.icon_16x16_about1);
            DocableMenuGroup helpMenu = new DocableMenuGroup();
            helpMenu.Definition.Text = Localization.GetString("labelHelp", "Help");
            helpMenu.MenuItems.Add(pushButton5_1);
            helpMenu.MenuItems.Add(pushButton5_2);
            // Help is added last, so it always closes the menu.
            docableAppMenuGroup.MenuGroups.Add(helpMenu);
            return docableAppMenuGroup;

        }
    }
}
