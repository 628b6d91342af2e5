/*
 * Opens a modeless interference-report reader window inside Revit and keeps track of it until it
 * closes. ShowReadHtmlForm builds the window, gives it the library location and reader callback,
 * sets its owner, executor, document-changing helper and help command, then shows it without
 * blocking. The Closed handler releases the window's task executor and clears the shared static
 * reference.
 */
using System;
using System.Windows;
using Autodesk.Revit.UI;

using BraveNo.Common.UI;
using BraveNo.Global;
using BraveNo.Common.Excecutors.Implementations;

using BraveNo.Revit.Extentions;


using BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.Services;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using BraveNo.Revit.CutOpeningPro.Properties;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.WPF;

namespace BraveNo.Revit.CutOpeningPro.Forms.OpeningInterferenceReader
{
    public class BrowseHtmlShowManger
    {
        #region Fields
        /// <summary>
        /// Static, so it is shared by every manager instance, and each call to ShowReadHtmlForm
        /// overwrites it with the newest window.
        /// </summary>
        public static BrowseInterferenceFileWithDetailedReportExec fBIF;
        private UIApplication revitApp;
        private string _libraryLocation;
        protected bool CanShowForm;
        bool Closed;
        #endregion

        #region CTORS
        public BrowseHtmlShowManger(UIApplication uiApp, string libLocation)
        {
            revitApp = uiApp;
            _libraryLocation = libLocation;
        }
        #endregion

        #region Public Methods
        public Result ShowReadHtmlForm(Action<UIApplication, ModelDataAnalyzerOld, ConfigurationVM, string, string> invokeReaderAction)
        {
            // Never reassigned, so the method returns Cancelled even when the window opens,
            // because Show returns right away.
            var result = Result.Cancelled;
            try
            {
                Closed = false;
                fBIF = new BrowseInterferenceFileWithDetailedReportExec();
                fBIF.DialogType = FormDialogType.Modeless;

                fBIF.LibraryLocation = _libraryLocation;

                fBIF.InvokeReaderAction = invokeReaderAction;

                RevitOwnerWindowHandler.SetOwner(fBIF);
                fBIF.InitData(revitApp, new ActionExecutor(revitApp), true);
                new ModlessWindowDocumentChangingHelper(fBIF, revitApp);
                WindowHelpCommand.SetWindowHelpCommand(fBIF, EHelpWeb.GetHelpURL());

                // Subscribed before Show so the handler is in place for the window's whole
                // lifetime.
                fBIF.Closed += fBIF_Closed;
                fBIF.Show();
            }
            catch
            {
            }
            return result;
        }
        #endregion

        #region Private Methods

        void fBIF_Closed(object sender, EventArgs e)
        {
            var closedForm = (BrowseInterferenceFileWithDetailedReportExec)sender;
            closedForm.TaskExecutor.Dispose();
            Closed = true;
            // Cleared only if the static still points at this window, so a newer window opened
            // later keeps its reference.
            if (ReferenceEquals(fBIF, closedForm))
                fBIF = null;
        }
        #endregion
    }
}
