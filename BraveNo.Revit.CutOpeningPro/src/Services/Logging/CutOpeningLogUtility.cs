using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.Extentions.Common;
using Autodesk.Revit.DB;
using System;
using System.Windows.Forms;
using BraveNo.Revit.Extentions.Common.EventHandlers;
using BraveNo.Utilities;
using Form = System.Windows.Forms.Form;

namespace BraveNo.Revit.CutOpeningPro.Services.Logging
{
    /// <summary>
    /// Utility functions for working with logging and opening management logging
    /// </summary>
    public static class CutOpeningLogUtility
    {
        /// <summary>
        /// Shows logger with selection changed event item and Yes No options. 
        /// Used when CA file is not found in environment variables folder and warning message should be handled
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="notificationMessage"></param>
        /// <param name="loggerFormTitle"></param>
        public static void ShowLogger(Form parentForm, string notificationMessage, string loggerFormTitle = "")
        {
            // Yes opens the log viewer; No discards the collected entries.
            var messageResult = MessageBox.Show(notificationMessage,
                parentForm != null ? parentForm.Text : loggerFormTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
            if (messageResult == DialogResult.Yes)
            {
                ShowLogger(parentForm, loggerFormTitle);
            }
            else
            {
                Logger.Dispose();
            }
        }

        /// <summary>
        /// Shows logger with selection changed event item and cuttingElement selection if user click or activates datatable row item.
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="loggerFormTitle"></param>
        private static void ShowLogger(Form parentForm, string loggerFormTitle = "")
        {
            // The parent form is hidden while the log viewer runs and shown again after; the log
            // is disposed once the viewer closes.
            if (parentForm != null)
            {
                parentForm.Hide();
            }
            Logger.ShowLoggerWithElementSelection(parentForm != null ? parentForm.Text : loggerFormTitle, DataGridViewSelectionChangedEvents.LoggerDataGrid_SelectionChanged);
            Logger.Dispose();
            if (parentForm != null)
            {
                parentForm.Show();
            }
        }
        
        /// <summary>
        /// Show message alert if no valid HTML data is found in the imported document.
        /// </summary>
        /// <param name="parentForm"></param>
        /// <param name="pairsCount"></param>
        /// <param name="notSupportedHostElements"></param>
        /// <param name="loggerFormTitle"></param>
        public static bool ShowLoggerFromReadHTML(Form parentForm, int pairsCount, bool notSupportedHostElements, string loggerFormTitle = "")
        {
            try
            {
                if (pairsCount == 0)
                {
                    // The host-specific message is used only when the caller reports unsupported
                    // host elements.
                    if (notSupportedHostElements)
                    {
                        if (!Logger.HasEntries())
                        {
                            MessageBox.Show(Ac.Mui.Localization.GetString("messageInterferenceCheckDataHasInvalidHostsPro"), 
                                BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            ShowLogger(parentForm, Ac.Mui.Localization.GetString("messageAllElementsExcludedReport"), loggerFormTitle);
                        }
                    }
                    else
                    {
                        if (!Logger.HasEntries())
                        {
                            MessageBox.Show(Ac.Mui.Localization.GetString("messageNoApropriateElements"), 
                                BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            ShowLogger(parentForm, Ac.Mui.Localization.GetString("messageAllElementsExcludedReport"), loggerFormTitle);
                        }
                    }
                    return false;
                }
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Logger line set element
        /// </summary>
        /// <param name="excludeReason"></param>
        /// <param name="oElement"></param>
        public static void WriteLineIfNeeded(ExcludeReason excludeReason, Element oElement)
        {
            try
            {
                if (excludeReason != ExcludeReason.NotExcluded)
                {
                    try
                    {
                        Logger.WriteLine(String.Format(GlobalParametersOpenings.GetExcludeReasonMessage(excludeReason), oElement.Id, oElement.Category.Name), oElement);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Logger line set element
        /// </summary>
        /// <param name="excludeReason"></param>
        /// <param name="oElement"></param>
        public static void WriteLineIfNeededForNotSupportedElementByConfiguration(ExcludeReason excludeReason, Element oElement)
        {
            try
            {
                if (excludeReason != ExcludeReason.NotExcluded)
                {
                    try
                    {
                        Logger.WriteLine(String.Format(GlobalParametersOpenings.GetExcludeReasonMessage(excludeReason), oElement.Name, oElement.Id.IntegerValue, oElement.Category.Name), oElement);
                    }
                    catch { }
                }
            }
            catch { }
        }
    }
}
