/*
 * Opens a non-blocking browse window for interference HTML reports and wires it up before showing
 * it. The window gets an HTML parser and a pairs parser that share one CutDocumentManager, the
 * library location, and the callback it will use to open the reader. Its owner, data,
 * document-change helper and help command are set first, and the Closed handler is attached before
 * Show. On close, the handler disposes the window's task executor and clears the static reference
 * only if it still points to that window.
 */
using System;
using BraveNo.Common;
using BraveNo.Common.Excecutors.Implementations;
using BraveNo.Common.UI;
using BraveNo.ElementUtils;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HtmlInterferenceReader;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.Models;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.WPF;
using Autodesk.Revit.UI;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.OpeningInterferenceReader
{
    public class BrowseHtmlShowManger
    {
        /// <summary>
        /// Static, so only one browse window is tracked at a time. A second call replaces the
        /// reference; a window's Closed handler clears it only while it still points to that window.
        /// </summary>
        public static BrowseInterferenceFileWithDetailedReportExec fBIF;
        private UIApplication revitApp;
        private string _libraryLocation;
        protected bool CanShowForm;
        private bool Closed;

        public BrowseHtmlShowManger(UIApplication uiApp, string libLocation)
        {
            revitApp = uiApp;
            _libraryLocation = libLocation;
        }

        public Result ShowReadHtmlForm(
            Action<UIApplication, ModelDataAnalyzer, ConfigurationVM, string, string> invokeReaderAction)
        {
            // The result is never changed, so callers always get Cancelled: after a normal Show,
            // and also when setup throws and the empty catch swallows the exception.
            var result = Result.Cancelled;
            try
            {
                // Reset on each call so the flag reflects the window opened here; fBIF_Closed sets
                // it back to true.
                Closed = false;
                var mngr = new CutDocumentManager(revitApp);
                // Both parsers receive the same CutDocumentManager, so they work against the same
                // Revit documents.
                fBIF = new BrowseInterferenceFileWithDetailedReportExec(new MepHtmlParser(mngr), new NewPairsParser(mngr));
                fBIF.LibraryLocation = _libraryLocation;
                fBIF.InvokeReaderAction = invokeReaderAction;
                RevitOwnerWindowHandler.SetOwner(fBIF);

                fBIF.InitData(revitApp, new ActionExecutor(revitApp), true);
                new ModlessWindowDocumentChangingHelper(fBIF, revitApp);

                WindowHelpCommand.SetWindowHelpCommand(fBIF, EHelpWeb.GetHelpURL());
                // Subscribed before Show, so even a window that closes straight away still runs
                // the cleanup.
                fBIF.Closed += fBIF_Closed;
                fBIF.Show();
            }
            catch
            {
            }

            return result;
        }

        private void fBIF_Closed(object sender, EventArgs e)
        {
            // The sender is used rather than fBIF because fBIF may already point to a newer
            // window.
            var window = (BrowseInterferenceFileWithDetailedReportExec)sender;
            ((IDisposable)window.TaskExecutor).Dispose();
            Closed = true;
            if (ReferenceEquals(fBIF, window))
                fBIF = null;
        }
    }
}
