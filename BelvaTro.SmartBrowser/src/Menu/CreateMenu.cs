/*
 * Builds the add-in's ribbon panel and registers its dockable browser pane. Create first calls
 * RegisterDockablePane, which picks a GUID and title for each edition and stores the pane id on
 * cSmartBrowserVisibilityToggle. Only if that succeeds does Create build the panel, add the main
 * toggle button bound to that id, and add more buttons according to Core.SmartBrowserVersion. The
 * static InitializedFromRevitStartUp flag must be set before Create for the update check to run.
 * That check badges the main button icon and stores the updates page address on commandUpdate.
 */
namespace BelvaTro.SmartBrowser.Menu
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using BraveNo.Common.UI.RevitMenuItems;
    using AppVerCheckUtils = BraveNo.Revit.Extentions.AppVerCheckUtils;
    using BelvaTro.Revit.SmartBrowser;
    using BraveNo.Revit.WPFStyles;
    using BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewProviders;
    using BelvaTro.SmartBrowser.Commands;
    using BelvaTro.Revit.SmartBrowser.Commands;
    using BelvaTro.SmartBrowser.Common;
    using BelvaTro.SmartBrowser.Mui;
    using BelvaTro.SmartBrowser.Properties;
    using BelvaTro.SmartBrowser.UI;
    using BelvaTro.SmartBrowser.UI.Views.FamiliesBrowses;
    using Autodesk.Revit.UI;
    using BraveNo.Utilities;
    using BraveNo.TreeListViewControl;
    using System.Windows.Forms;
    using BelvaTro.SmartBrowser.Models;
    using BraveNo.Common.Excecutors.Implementations;
    using EldeMex.Menu;

    internal class CreateMenu
    {
        #region Private Constants And Fields

        private static string _title = "Smart Family Browser";
        /// <summary>
        /// Set to true by StartUp.OnStartup. While it is false, Create never calls CheckForUpdate,
        /// because the &amp;&amp; stops before the call.
        /// </summary>
        public static bool InitializedFromRevitStartUp = false;
        #endregion Private Constants And Fields

        #region Public Methods

        /// <summary>
        /// create ribbon menu
        /// </summary>
        /// <param name="application"></param>
        public static void Create(UIControlledApplication application)
        {
            // Closes any open DWF viewer form before the pane and ribbon are created.
            DwfxViewerUtils.DWFViewerFormShutDown();

            //create docking pane
            if (RegisterDockablePane(application))
            {
                // Runs only after the pane registers. If registration throws, Create adds no
                // ribbon items at all.
                Core.SetAppInfoAndLocalization();

                //smart browser main button
                bool update = InitializedFromRevitStartUp && CheckForUpdate();
                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // The panel is identified and labelled from the current component's definition id
                // and display name.
                EldeMex.Menu.Panel mainPanel = new EldeMex.Menu.Panel(CurrentComponent.Component.Definition.Id, CurrentComponent.Component.DisplayName);

                // The Free edition gets a panel from the default overload. Every other edition
                // passes ribbon tab names read from the "RibbonTabName" parameter of the package
                // and of the component.
                if (Core.SmartBrowserVersion == SmartBrowserType.Free)
                {
                    MenuCreator.Create(application, mainPanel);
                }
                else
                {

                    MenuCreator.Create(
                        application,
                        mainPanel,
                        CurrentPackage.Package.Parameters.GetValue("RibbonTabName"),
                        CurrentComponent.Component.Parameters.GetValue("RibbonTabName"));
                }


                //Button on Ribbon Panel
                PushButtonData mainButton = new PushButtonData(
                    typeof(cSmartBrowserVisibilityToggle).FullName,
                    _title,
                    path,
                    typeof(cSmartBrowserVisibilityToggle).FullName);
                {
                    // The Free edition also gets this main button. It opens the pane through
                    // cSmartBrowserVisibilityToggle.
                    mainButton.LongDescription = SmartBrowserMui.GetString("labelAboutText", "");
                    mainButton.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile, cEHelpWeb.GetHelpURL()));
                    // When update is true, the large icon gets the recommended-update badge. See
                    // SetBitmapForPushData.
                    SetBitmapForPushData(mainButton, Resources.SB_32x32, Resources.SB_32x32, update);
                }

                var createdMenuItem = mainPanel.CreatedPanel.AddItem(mainButton) as RibbonButton;
                string text = "Smart Family\nBrowser";

                // The toggle needs SmartBrowserDockDockablePaneId, which RegisterDockablePane set
                // earlier. It starts as VISIBLE and switches the button between the SB_32x32 and
                // SB_Hiden_32x32 images, with the same text in both states.
                cSmartBrowserVisibilityToggle.SmartBorwserDockablePane =
                    new DockablePaneToggleButton(
                        cSmartBrowserVisibilityToggle.SmartBrowserDockDockablePaneId,
                        createdMenuItem,
                        Resources.SB_32x32,
                        text,
                        Resources.SB_Hiden_32x32,
                        text,
                        ToggleStatus.VISIBLE);


                // Registers the toggle's event handlers with the application so the button can
                // follow the pane's state.
                cSmartBrowserVisibilityToggle.SmartBorwserDockablePane.RegisterEvents(application);


                ////Simple
                if (Core.SmartBrowserVersion == SmartBrowserType.Pro || Core.SmartBrowserVersion == SmartBrowserType.Simple || Core.SmartBrowserVersion == SmartBrowserType.Power)
                {
                    //launch Project brows
                    PushButtonData projectBrowUpdateProjectFamilies = new PushButtonData(typeof(CommandProjectFamilyBrowser).FullName, SmartBrowserMui.GetString("commandProjectFamilyBrowser", ""), path, typeof(CommandProjectFamilyBrowser).FullName);
                    {
                        projectBrowUpdateProjectFamilies.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile, cEHelpWeb.GetHelpURL()));
                        SetBitmapForPushData(projectBrowUpdateProjectFamilies, Resources.SB_Project_32x32, Resources.SB_Project_32x32, false);
                    }

                    mainPanel.CreatedPanel.AddSeparator();
                    mainPanel.CreatedPanel.AddItem(projectBrowUpdateProjectFamilies);
                }

                //Pro

                if (Core.SmartBrowserVersion == SmartBrowserType.Pro)
                {

                    mainPanel.CreatedPanel.AddSeparator();

                    Command modifyFamilies = new Command(
                        typeof(CommandModifyFamilies).FullName,
                        SmartBrowserMui.GetString("CommandModifyFamilies", ""),
                        path,
                        typeof(CommandModifyFamilies).FullName,
                        Resources.Browser16);
                    Command openAndModifyFamilies = new Command(
                        typeof(CommandOpenAndModifyFamilies).FullName,
                        SmartBrowserMui.GetString("CommandOpenAndModifyFamilies", ""),
                        path,
                        typeof(CommandOpenAndModifyFamilies).FullName,
                        Resources.Browser16);

                    mainPanel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(modifyFamilies), GetDataFromCreatedMenuItem(openAndModifyFamilies));
                }

                // Items added after this line go into the panel's slide-out area, not its
                // always-visible row.
                mainPanel.CreatedPanel.AddSlideOut();

                // Pro-only upgrade commands for families and projects, stacked as a pair.
                if (Core.SmartBrowserVersion == SmartBrowserType.Pro)
                {
                    //Upgrade Families and projects
                    Command updateFamilies = new Command(
                        typeof(CommandUpgradeFamilies).FullName,
                        SmartBrowserMui.GetString("CommandUpgradeFamilies", ""),
                        path,
                        typeof(CommandUpgradeFamilies).FullName);
                    Command updateProjects = new Command(
                        typeof(CommandUpgradeProjects).FullName,
                        SmartBrowserMui.GetString("CommandUpgradeProjects", ""),
                        path,
                        typeof(CommandUpgradeProjects).FullName);

                    mainPanel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(updateFamilies), GetDataFromCreatedMenuItem(updateProjects));

                    mainPanel.CreatedPanel.AddSeparator();
                }

                //Simple
                if (Core.SmartBrowserVersion == SmartBrowserType.Pro || Core.SmartBrowserVersion == SmartBrowserType.Simple || Core.SmartBrowserVersion == SmartBrowserType.Power)
                {
                    //Data
                    Command loadUnloadCategoryData = new Command(
                        typeof(CommandSubCategoriesDataLoadConfiguration).FullName,
                        SmartBrowserMui.GetString("commandSubCategoriesDataLoadConfiguration", ""),
                        path,
                        typeof(CommandSubCategoriesDataLoadConfiguration).FullName);
                    Command createSubCategory = new Command(
                        typeof(cCreateSubCategory).FullName,
                        SmartBrowserMui.GetString("commandCreateSubCategory", ""),
                        path,
                        typeof(cCreateSubCategory).FullName);

                    mainPanel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(loadUnloadCategoryData), GetDataFromCreatedMenuItem(createSubCategory));

                    mainPanel.CreatedPanel.AddSeparator();
                }


                // Pro-only shared-parameter creation and unit transfer, stacked as a pair.
                if (Core.SmartBrowserVersion == SmartBrowserType.Pro)
                {

                    Command createSharedParameters = new Command(
                        typeof(CommandCreateSharedParameters).FullName,
                        SmartBrowserMui.GetString("commandCreateSharedParameters", ""),
                        path,
                        typeof(CommandCreateSharedParameters).FullName,
                        null);

                    Command updateBodyUnits = new Command(
                        typeof(CommandTransferUnits).FullName,
                        SmartBrowserMui.GetString("CommandTransferUnits", ""),
                        path,
                        typeof(CommandTransferUnits).FullName);

                    mainPanel.CreatedPanel.AddStackedItems(
                        GetDataFromCreatedMenuItem(createSharedParameters),
                        GetDataFromCreatedMenuItem(updateBodyUnits));

                    mainPanel.CreatedPanel.AddSeparator();
                }

                // Collects the names of ribbon items that are added only to be hidden at the end
                // of Create.
                List<string> idsCreatenInSlideOut = new List<string>();

                //Simple
                if (Core.SmartBrowserVersion == SmartBrowserType.Pro || Core.SmartBrowserVersion == SmartBrowserType.Simple || Core.SmartBrowserVersion == SmartBrowserType.Power)
                {

                    // This second About button gets a fixed GUID string as its name because the
                    // visible About button below already uses typeof(cAbout).FullName. It fills
                    // the second slot of the stack with updateFamiliesFromLibrary and is hidden
                    // afterwards.
                    Command hiddenAbout = new Command(
                        "2566018E-EAA8-40EC-BF88-14AF1CA08026",
                        SmartBrowserMui.GetString("commandAbout", ""),
                        path,
                        typeof(cAbout).FullName);

                    idsCreatenInSlideOut.Add("2566018E-EAA8-40EC-BF88-14AF1CA08026");

                    //update family from library
                    Command updateFamiliesFromLibrary = new Command(
                        typeof(CommandUpdateFamiliesFromLibrary).FullName,
                        SmartBrowserMui.GetString("CommandUpdateFamiliesFromLibrary", ""),
                        path,
                        typeof(CommandUpdateFamiliesFromLibrary).FullName);

                    mainPanel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(updateFamiliesFromLibrary), GetDataFromCreatedMenuItem(hiddenAbout));
                    mainPanel.CreatedPanel.AddSeparator();
                }

                // Help and About are added for every edition, Free included.
                Command help = new Command(
                    typeof(cEHelpWeb).FullName,
                    SmartBrowserMui.GetString("commandHelp", ""),
                    path,
                    typeof(cEHelpWeb).FullName,
                    Resources.icon_16x16_help);

                Command about = new Command(
                    typeof(cAbout).FullName,
                    SmartBrowserMui.GetString("commandAbout", ""),
                    path,
                    typeof(cAbout).FullName,
                    Resources.icon_16x16_about1);

                mainPanel.CreatedPanel.AddStackedItems(GetDataFromCreatedMenuItem(help), GetDataFromCreatedMenuItem(about));

                //hide
                if (!idsCreatenInSlideOut.IsNullOrEmptyIList())
                {
                    IList<RibbonItem> items = mainPanel.CreatedPanel.GetItems();
                    if (items != null && items.Count > 0)
                    {
                        foreach (var item in items)
                        {
                            if (item != null)
                            {

                                if (idsCreatenInSlideOut.Any(x => x == item.Name))
                                {
                                    item.Visible = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// register dockable panels
        /// </summary>
        /// <param name="application"></param>
        private static bool RegisterDockablePane(UIControlledApplication application)
        {

            // Any exception during setup or registration makes this return false, and Create then
            // builds nothing.
            try
            {
                // These three objects are constructed before the main view is built. Their
                // references are not used afterwards.
                WpfStylesHack wpfStyles = new WpfStylesHack();

                TreeListViewControlHack treeListViewControl = new TreeListViewControlHack();

                SmartBrowserUIHack smartBrowserUIHack = new SmartBrowserUIHack();


                // These are the Free defaults. Each paid edition replaces both the title and the
                // pane GUID, so each edition registers a distinct pane. For example, Pro gets
                // "<labelSmartBrowserPro> - " followed by _title.
                string text = SmartBrowserMui.GetString("labelSmartBrowserFree", "Smart Browser Free");
                Guid guid = new Guid(@"{3EB084D6-E6BF-4FD8-B1BA-0D828D0B36AE}");


                if (Core.SmartBrowserVersion == SmartBrowserType.Pro)
                {
                    text = $"{SmartBrowserMui.GetString("labelSmartBrowserPro", "BIM Manager")} - {_title}";
                    guid = new Guid(@"{6261D91F-86C8-4C29-89AE-13FB2B23ABF8}");
                }
                else if (Core.SmartBrowserVersion == SmartBrowserType.Power)
                {
                    text = $"{SmartBrowserMui.GetString("labelSmartBrowserPower", "Team Leader")} - {_title}";

                    guid = new Guid(@"{F67A59EB-E598-4793-A73C-3EF4DD3062CF}");
                }
                else if (Core.SmartBrowserVersion == SmartBrowserType.Simple)
                {
                    text = $"{SmartBrowserMui.GetString("labelSmartBrowserSimple", "Team Member")} - {_title}";
                    guid = new Guid(@"{9B04A1CA-A411-42FE-832A-B0EE189FBED2}");
                }


                // The GUID and the DockablePaneId built from it are stored on
                // cSmartBrowserVisibilityToggle. Create reads them afterwards to bind the ribbon
                // toggle button to this pane.
                cSmartBrowserVisibilityToggle.SmartBrowserDockPaneId = guid;
                cSmartBrowserVisibilityToggle.SmartBrowserDockDockablePaneId = new DockablePaneId(cSmartBrowserVisibilityToggle.SmartBrowserDockPaneId);


                // The main view's model provider gets the edition and an ActionExecutor that wraps
                // this application.
                SmartBrowserMainView main = new SmartBrowserMainView(new SmartBrowserMainViewModelProvider(
                    Core.SmartBrowserVersion,
                    new ActionExecutor(application))
                    );

                application.RegisterDockablePane(cSmartBrowserVisibilityToggle.SmartBrowserDockDockablePaneId, text, main);

                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// extract bitmap for button avatar if exist in the assembly directory
        /// </summary>
        /// <param name="sbImg"></param>
        /// <param name="sbImgL"></param>
        private static void GetSmartBrowserImage(ref Bitmap sbImg, ref Bitmap sbImgL)
        {
            try
            {
                string directory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string imageFileName = CurrentComponent.Component.Parameters.GetValue("ImageFileName");

                if (imageFileName != null)
                {
                    string fullPathImg = System.IO.Path.Combine(directory, imageFileName);

                    if (InputOutputUtilities.FileExists(fullPathImg))
                    {
                        sbImg = new Bitmap(fullPathImg);
                        sbImgL = new Bitmap(fullPathImg);
                    }
                }
            }

            catch { }
        }

        /// <summary>
        /// check for new versiont
        /// </summary>
        /// <returns></returns>
        private static bool CheckForUpdate()
        {
            bool isUpdateAvailable = false;
            try
            {
                // With no "AppShortName" component parameter, no check is made and the result
                // stays false.
                string shortAppName = CurrentComponent.Component.Parameters.GetValue("AppShortName");
                if (!string.IsNullOrWhiteSpace(shortAppName))
                {
                    string updatesPageUrl = "";

                    // Passes the package id and its minor, major and build numbers, in that order.
                    // The call also fills updatesPageUrl through the ref argument.
                    isUpdateAvailable = AppVerCheckUtils.VersionCheck.IsUpdateRequiredForCurrentBuild(
                        shortAppName,
                        ref updatesPageUrl,
                        CurrentPackage.Package.Definition.Id,
                        CurrentPackage.Package.VersionMinor,
                        CurrentPackage.Package.Definition.VersionMajor,
                        CurrentPackage.Package.VersionBuild);

                    // The URL is stored on commandUpdate even when no update is required.
                    commandUpdate.UpdateUrl = updatesPageUrl;
                }
            }
            catch { }

            return isUpdateAvailable;
        }

        /// <summary>
        /// create button images
        /// </summary>
        /// <param name="mainButton"></param>
        /// <param name="image"></param>
        /// <param name="imageLarge"></param>
        /// <param name="update"></param>
        private static void SetBitmapForPushData(PushButtonData mainButton, Bitmap image, Bitmap imageLarge, bool update)
        {
            // The plain images are set first, so if the badge overlay below throws, the button
            // keeps the unbadged large image.
            mainButton.Image = ImageUtils.BitmapToImageSource(image);
            mainButton.LargeImage = ImageUtils.BitmapToImageSource(imageLarge);

            if (update)
            {
                try
                {
                    // AddUpdateImage takes the image by ref, so the badged result is read back
                    // from largeImageNew and then converted.
                    Image largeImageNew = imageLarge;
                    ImageUtils.AddUpdateImage(ref largeImageNew, Resources.RecommendedUpdate32);
                    mainButton.LargeImage = ImageUtils.BitmapToImageSource(new Bitmap(largeImageNew));
                }
                catch { }
            }
        }

        /// <summary>
        /// Turns a Command into PushButtonData for stacked items. Name, text, assembly path, class
        /// name and tooltip always come from the command.
        /// </summary>
        private static PushButtonData GetDataFromCreatedMenuItem(Command command)
        {

            PushButtonData pushButtonData = new PushButtonData(command.Name, command.Text, command.AssemblyPath, command.ClassName);

            pushButtonData.ToolTip = command.ToolTip;
            // If the command already has a created button, its images and long description are
            // copied. Otherwise they are built from the command's own bitmaps.
            if (command.CreatedButton != null)
            {
                pushButtonData.Image = command.CreatedButton.Image;
                pushButtonData.LargeImage = command.CreatedButton.LargeImage;
                pushButtonData.ToolTipImage = command.CreatedButton.ToolTipImage;
                pushButtonData.LongDescription = command.CreatedButton.LongDescription;
            }
            else
            {
                // Both the small and the large image are built from command.LargeImage.
                pushButtonData.Image = ImageUtils.BitmapToImageSource(command.LargeImage);
                pushButtonData.LargeImage = ImageUtils.BitmapToImageSource(command.LargeImage);
                pushButtonData.ToolTipImage = ImageUtils.BitmapToImageSource(command.ToolTipImage);
                pushButtonData.LongDescription = command.LongDescription;
            }
            // Every button built here points its contextual help at the same help URL as the main
            // button.
            pushButtonData.SetContextualHelp(new ContextualHelp(ContextualHelpType.ChmFile, cEHelpWeb.GetHelpURL()));

            return pushButtonData;
        }

        #endregion Private Methods
    }
}
