using System;
using System.IO;
using System.Linq;
using Forms = System.Windows.Forms;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Common.UI.RevitMenuItems;
using DranoVio.Commands;
using DranoVio.UI;
using DranoVio.UI.Controllers;
using DranoVio.UI.Views;
using Prism.Events;
using Xunit;

namespace Tests.Dock
{
    /// <summary>
    /// A tool of the dock, as the dock finds it in a tool's assembly (here the tests' own): its
    /// startup hooks and its toolbar.
    /// </summary>
    public static class DockStartupShutDown
    {
        /// <summary>
        /// Kept in the application domain, as the dock may load the tool from its file a second time.
        /// </summary>
        public static int Started => (int?)AppDomain.CurrentDomain.GetData("Tests.Dock.Started") ?? 0;

        public static void OnStartup(UIControlledApplication application) => AppDomain.CurrentDomain.SetData("Tests.Dock.Started", Started + 1);

        public static void OnShutdown(UIControlledApplication application)
        {
        }
    }

    public static class CreateMenu
    {
        public static string TabName = "Test Tool " + Guid.NewGuid().ToString("N");

        public static void Create(UIControlledApplication application)
        {
            application.CreateRibbonTab(TabName);
            application.CreateRibbonPanel(TabName, "Test Tool Commands");
        }
    }

    /// <summary>
    /// The tool's menu in the dock, as its DocableAppLauncher gives it.
    /// </summary>
    public class TestMenuCreator : Ac.AppApi.Controllers.Interfaces.IDocableMenuCreator
    {
        public Ac.AppApi.Models.Menu.DocableMenu CreateDocableAplicationMenus(UIApplication uiApp)
        {
            var group = new Ac.AppApi.Models.Menu.DocableMenuGroup();
            group.Definition.Text = "Test Tool";
            group.MenuItems.Add(new Ac.AppApi.Models.Menu.DockableMenuItem("Run", "Run", "Tests.dll", "Tests.Dock.Run"));
            var menu = new Ac.AppApi.Models.Menu.DocableMenu();
            menu.MenuGroups.Add(group);
            return menu;
        }
    }

    [Collection("Dock")]
    public class ScreensTests
    {
        private class Pane : IDockablePaneProvider
        {
            public void SetupDockablePane(DockablePaneProviderData data)
            {
            }
        }

        [Fact]
        public void The_toggle_command_hides_and_shows_the_pane_and_the_button_follows_the_pane()
        {
            var uiApp = new UIApplication(new Application());
            var application = new UIControlledApplication(uiApp);
            var id = new DockablePaneId(Guid.NewGuid());
            application.RegisterDockablePane(id, "Dock", new Pane());
            var button = (RibbonButton)application.CreateRibbonPanel("Dock " + Guid.NewGuid()).AddItem(new PushButtonData("toggle", "Hide Dock", "DranoVio.dll", typeof(cDockVisibilityToggle).FullName));
            var toggle = new DockablePaneToggleButton(id, button, null, "Hide Dock", null, "Show Dock", ToggleStatus.VISIBLE);
            toggle.RegisterEvents(application);
            cDockVisibilityToggle.DockToggleButton = toggle;
            uiApp.ActiveUIDocument = new UIDocument(new Document());
            uiApp.RaiseIdling();
            string message = "";

            new cDockVisibilityToggle().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
            Assert.Equal(ToggleStatus.HIDDEN, toggle.ToggleState);

            toggle.ToggleDockVisibility();
            Assert.False(uiApp.GetDockablePane(id).IsShown());
            toggle.ToggleDockVisibility();
            Assert.True(uiApp.GetDockablePane(id).IsShown());

            uiApp.RaiseIdling();
            Assert.Equal(ToggleStatus.VISIBLE, toggle.ToggleState);
            uiApp.GetDockablePane(id).Hide();
            uiApp.RaiseIdling();
            Assert.Equal(ToggleStatus.HIDDEN, toggle.ToggleState);
        }

        [Fact]
        public void About_opens_the_about_box()
        {
            string message = "";
            Assert.Equal(Result.Succeeded, new cAbout().Execute(new ExternalCommandData(new UIApplication(new Application())), ref message, new ElementSet()));
            Forms.Application.DoEvents();
            var about = Forms.Application.OpenForms.OfType<FormAboutBox>().Single();
            try
            {
                Assert.True(about.Visible);
                Assert.Contains("TOOLS 4 BIM", about.Text);
            }
            finally
            {
                about.Close();
            }
        }

        [Fact]
        public void A_tools_dock_menu_is_loaded_and_shown_on_its_product_page()
        {
            var app = new AppModel { Guid = "dddddddd-0000-0000-0000-000000000002", Name = "Test Tool", Assembly = typeof(TestMenuCreator).Assembly };
            new DockableMenuLoader(new EventAggregator(), new UIApplication(new Application())).LoadMenus(app);
            var product = new ProductModel { Name = "Test Tool", Type = ProductType.Product };
            product.Features.Add(app);

            var page = new DranoVio.UI.ViewModels.ProductDetailViewModel(new EventAggregator(), product, null);

            Assert.Equal("Run", page.Menus.Single().MenuGroups.Single().MenuItems.Single().Text);
        }

        /// <summary>
        /// The toolbar's creation runs in a queued action that names WPF's MessageBox, so it cannot
        /// run on Mono: the tool makes its toolbar itself here, as its CreateMenu does for the dock.
        /// </summary>
        [Fact]
        public void A_tools_toolbar_is_hidden_by_the_toggle()
        {
            using (var env = new DockEnvironment())
            {
                var application = new UIControlledApplication(new UIApplication(new Application()));
                var toolbars = new RevitToolbarController(new RevitEventsController(application), new RegistryController(), new EventAggregator());
                CreateMenu.Create(application);
                var app = new AppModel { Guid = "dddddddd-0000-0000-0000-000000000001", AppShortName = "TestTool", CreateRevitToolbar = true,
                    RevitToolbarTabName = CreateMenu.TabName, RevitToolbarPanelName = "Test Tool Commands" };

                toolbars.CreateOrHideToolbar(app);

                var tab = Autodesk.Windows.ComponentManager.Ribbon.FindTab(CreateMenu.TabName);
                Assert.False(tab.IsVisible);
                Assert.False(tab.Panels.Single().IsVisible);
                Assert.False(app.CreateRevitToolbar);
                Assert.Equal("False", env.OpenAppKey(app.Guid).GetValue("RevitToolbarIsVisible"));
            }
        }
    }
}
