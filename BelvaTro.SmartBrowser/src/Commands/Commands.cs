using System;
using Ac.AppApi.Controllers.Interfaces;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.Common.UI.RevitMenuItems;

namespace BelvaTro.SmartBrowser.Commands
{
    /// <summary>
    /// Shows the browser's pane, or hides it when shown. The pane id is set where the pane is
    /// registered.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class cSmartBrowserVisibilityToggle : IExternalCommand, ISmartRevitAppWithResult
    {
        public static Guid SmartBrowserDockPaneId;
        public static DockablePaneId SmartBrowserDockDockablePaneId;
        public static DockablePaneToggleButton SmartBorwserDockablePane;

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            DockablePane pane = UiApp.GetDockablePane(SmartBrowserDockDockablePaneId);
            if (pane.IsShown())
                pane.Hide();
            else
                pane.Show();
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// The component's name and the about text.
    /// </summary>
    [Transaction(TransactionMode.ReadOnly)]
    public class cAbout : IExternalCommand, ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            TaskDialog.Show(CurrentComponent.Component.DisplayName, SmartBrowserMui.GetString("labelAboutText", ""));
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Creates a sub-category in the family document (011's CreateSubCategory job).
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cCreateSubCategory : IExternalCommand, ISmartRevitAppWithResult
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public Result Start(UIApplication UiApp)
        {
            var core = new Revit.SmartBrowser.Core.Core { uiApp = UiApp, action = "CreateSubCategory", actionParam = "" };
            core.Start();
            return core.Result;
        }
    }
}
