/*
 * Acts as the add-in's entry point. On startup it registers a dockable pane that hosts the main
 * window, builds a ribbon panel with a dock toggle button and an about button, and runs the
 * startup hook of each installed app. On shutdown it runs those apps' shutdown hooks and saves the
 * dock settings. One event aggregator is shared by the repository, the toolbar controller and the
 * view model created at startup. The installed-app repository is kept in a field so that shutdown
 * reaches the same apps.
 */
using Ac.Mui;
using BraveNo.Common.UI.RevitMenuItems;
using DranoVio.Commands;
using DranoVio.Data;
using DranoVio.Data.DataProviders;
using DranoVio.Data.Interfaces;
using DranoVio.Data.Repositories;
using BraveNo.Repository.Repositories.Interfaces;
using DranoVio.Themes;
using DranoVio.UI;
using DranoVio.UI.AppExternalBehaviour;
using DranoVio.UI.Controllers;
using DranoVio.UI.Utils;
using DranoVio.UI.ViewModels;
using DranoVio.UI.Views;
using Ac21.MsiAppInstaller;
using Ac21.MsiAppInstaller.Controllers;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Mui;
using Ac21.T4RDock.Style;
using Autodesk.Revit.UI;
using Prism.Events;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace DranoVio
{
    public class Start : IExternalApplication
    {
        /// <summary>
        /// Created in OnStartup and reused by OnShutdown; it stays null if startup failed before
        /// creating it, and the shutdown catch then absorbs the error.
        /// </summary>
        private InstalledAppRepository _installedAppsRepo;

        public Result OnStartup(UIControlledApplication application)
        {
            try
            {
                new StylesHack();
                new MuiHack();

                // This one pane id is used both to register the pane and for the toggle button's
                // lookups.
                cDockVisibilityToggle.DockPaneId = new Guid("{368ED4C7-2B65-4BE0-9025-B9E37DA93C1C}");
                cDockVisibilityToggle.DockDockablePaneId = new DockablePaneId(cDockVisibilityToggle.DockPaneId);

                OptionsController.RetrieveOptionsFromRegister(null);
                //Do this first
                ConfigAppDomain.SetDockVendorDomainValue();
                // The language is set after the domain value above and before any translated text
                // is requested below.
                SetAcMuiLanguage();

                IEventAggregator eventAggregator = new EventAggregator();

                RevitEventsController revitEventsController = new RevitEventsController(application);
                // Registered before the repositories and controllers that receive this controller.
                revitEventsController.RegisterEvents(application);

                _installedAppsRepo = new InstalledAppRepository(eventAggregator);
                RegistryController registryController = new RegistryController();
                RevitToolbarController revitToolbarController = new RevitToolbarController(revitEventsController, registryController, eventAggregator);
                MainWindow mainWindow = new MainWindow(
                    new MainViewModel(eventAggregator,
                    DockLoadingSettings.ConstructRepository(),
                    revitEventsController,
                    RecentlyUsedAppsOrderProvider.ConstructRepository(),
                    _installedAppsRepo,
                    NewsFeedIdProvider.ConstructRepository(),
                    registryController,
                    revitToolbarController
                ), eventAggregator);

                // The main window becomes the pane's content, under a translated title.
                application.RegisterDockablePane(cDockVisibilityToggle.DockDockablePaneId, MuiHelper.TranslateText("labelTOOLS4BIMDock", "TOOLS 4 BIM Dock"), mainWindow);

                application.CreateRibbonTab(MuiHelper.TranslateText("ribbonTabTools4Bim", "TOOLS 4 BIM"));
                // The panel goes on the tab created just above, so both calls use the same
                // translated tab name.
                RibbonPanel panel = application.CreateRibbonPanel(MuiHelper.TranslateText("ribbonTabTools4Bim", "TOOLS 4 BIM"), MuiHelper.TranslateText("ribbonPanelTools4Bim", "TOOLS 4 BIM"));
                string path = Assembly.GetExecutingAssembly().Location;

                // The command's full type name serves as both the button's internal name and the
                // class that Revit runs from this assembly's path. The initial hide caption and
                // icon match the VISIBLE state given to the toggle object below.
                PushButtonData pB_data = new PushButtonData(typeof(cDockVisibilityToggle).FullName, MuiHelper.TranslateText("buttonHideDock", "Hide Dock"), path, typeof(cDockVisibilityToggle).FullName)
                {
                    Image = ImageUtils.BitmapToImageSource(ImageResources.not_show__16x16_),
                    LargeImage = ImageUtils.BitmapToImageSource(ImageResources.not_show__32x32_)
                };
                // The returned item is kept so that the toggle object can change its caption and
                // images later.
                RibbonButton button = panel.AddItem(pB_data) as RibbonButton;

                PushButtonData pB_aboutData = new PushButtonData(typeof(cAbout).FullName, MuiHelper.TranslateText("buttonAbout", "About"), path, typeof(cAbout).FullName)
                {
                    Image = ImageUtils.BitmapToImageSource(ImageResources.About_32x32_),
                    LargeImage = ImageUtils.BitmapToImageSource(ImageResources.About_32x32_)
                };

                panel.AddItem(pB_aboutData);

                // The primary look is the hide caption, shown while the pane is visible; the
                // secondary look is the show caption.
                cDockVisibilityToggle.DockToggleButton = new DockablePaneToggleButton(cDockVisibilityToggle.DockDockablePaneId, button, ImageResources.not_show__32x32_, MuiHelper.TranslateText("buttonHideDock", "Hide Dock"),
                    ImageResources.show__32x32_, MuiHelper.TranslateText("buttonShowDock", "Show Dock"), ToggleStatus.VISIBLE);
                // Hooks the Idling handler that keeps the button in step with the pane.
                cDockVisibilityToggle.DockToggleButton.RegisterEvents(application);

                // Runs last, after the dock and the ribbon exist, and still inside this method's
                // catch.
                TryToCallOnStartupForLoadedApps(application, _installedAppsRepo, revitToolbarController);
            }
            catch (Exception)
            {
            }

            return Result.Succeeded;
        }

        public void SetAcMuiLanguage()
        {
            string currentLanguage = LanguageHelper.GetDockLanguage();

            //Mui<T> class
            try
            {
                ConfigAppDomain.SetDesiredLanguage(currentLanguage);
                Localization.Language = currentLanguage;
            }
            catch
            {
            }
        }

        public void TryToCallOnStartupForLoadedApps(UIControlledApplication application, InstalledAppRepository installedAppRepo, RevitToolbarController revitToolbarController)
        {
            // Every product contributes all of its features, and each feature is treated as one
            // app.
            var loadedApps = installedAppRepo.GetAllProducts()?.SelectMany(p => p.Features);

            foreach (var installedApp in loadedApps)
            {
                TryToCallOnStartupForLoadedApp(installedApp, application, revitToolbarController);
            }
        }

        public void TryToCallOnStartupForLoadedApp(AppModel installedApp, UIControlledApplication application, RevitToolbarController revitToolbarController)
        {
            try
            {
                // Apps flagged for uninstall are skipped.
                if (installedApp != null && !installedApp.Uninstall)
                {
                    installedApp.LoadAssembly();

                    if (installedApp.Assembly != null)
                    {
                        try
                        {
                            // One app name is excluded from toolbar creation. A failure here is
                            // caught separately, so the app's startup hook still runs.
                            if (installedApp.CreateRevitToolbar && installedApp.Name != "Smart Browser Freelance")
                            {
                                revitToolbarController?.CreateToolbarWithoutActivatingTabOnStartUp(installedApp);
                            }
                        }
                        catch
                        {
                        }

                        // The startup hook is looked up on the app's loaded assembly and called
                        // with the same UIControlledApplication.
                        AppStartupShutdownBehaviour behavior = new AppStartupShutdownBehaviour(installedApp.Assembly);
                        behavior.TryCallOnStartup(application);
                    }
                }
            }
            catch
            {
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // The app shutdown hooks run before the dock settings are saved.
            TryToCallOnShutdownForLoadedApps(application);

            try
            {
                var dockStartupRepo = DockStartupSettings.ConstructRepository();
                // Example: if the toggle state is VISIBLE at shutdown, ShowDockOnStartup is saved
                // as true.
                dockStartupRepo.Save(new DockStartupSettings { ShowDockOnStartup = cDockVisibilityToggle.DockToggleButton.ToggleState == ToggleStatus.VISIBLE });

                IRepository<DockLoadingSettings> dockLoadingRepo = DockLoadingSettings.ConstructRepository();
                DockLoadingSettings settings = dockLoadingRepo.Load();
                settings.DockOpenFirstTime = false; //SET FALSE WHEN THE REVIT IS CLOSED
                dockLoadingRepo.Save(settings);
            }

            catch { }

            return Result.Succeeded;
        }

        public void TryToCallOnShutdownForLoadedApps(UIControlledApplication application)
        {
            try
            {
                // A null product list leaves loadedApps null, and then no hook runs.
                var loadedApps = _installedAppsRepo.GetAllProducts()
                ?.SelectMany(p => p.Features).ToList();

                if (loadedApps != null)
                {
                    foreach (var installedApp in loadedApps)
                    {
                        AppStartupShutdownBehaviour behavior = new AppStartupShutdownBehaviour(installedApp.Assembly);
                        behavior?.TryCallOnShutdown(application);
                    }
                }
            }
            catch
            {
            }
        }

        public Start()
        {
        }
    }
}
