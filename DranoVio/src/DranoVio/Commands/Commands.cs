/*
 * Defines two Revit external commands: one opens the about form, and one toggles the dock pane and
 * its ribbon button. The toggle command works on static fields that the application's startup
 * fills in, so it relies on that startup having run successfully.
 */
using Ac.Mui;
using BraveNo.Common.UI.RevitMenuItems;
using DranoVio.UI.Views;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.Drawing.Drawing2D;

namespace DranoVio.Commands
{
    [Transaction(TransactionMode.ReadOnly)]
    [Journaling(JournalingMode.NoCommandData)]
    public class cAbout: IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            FormAboutBox aboutFormBox = new FormAboutBox();

            // Show is modeless, so the command returns while the form stays open.
            aboutFormBox.Show();
            return Result.Succeeded;
        }
    }

    [Transaction(TransactionMode.Manual)]
    public class cDockVisibilityToggle : IExternalCommand
    {
        #region Fields
        /// <summary>
        /// Set during application startup. It stays null if startup failed before creating it, and
        /// Execute's catch then hides the error.
        /// </summary>
        public static DockablePaneToggleButton DockToggleButton;
        public static System.Guid DockPaneId;
        public static DockablePaneId DockDockablePaneId;
        #endregion

        #region Methods
        public Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Result result = Result.Succeeded;
            try
            {
                // The button state flips first, and then the pane is shown or hidden based on its
                // own current visibility.
                DockToggleButton.Toggle();
                DockToggleButton.ToggleDockVisibility();
            }
            catch (Exception)
            {
            }
            // Returns Succeeded even when an exception was caught.
            return result;
        }
        #endregion
    }
}
