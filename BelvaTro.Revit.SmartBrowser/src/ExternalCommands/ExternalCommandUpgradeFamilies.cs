using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Ac.Mui;
using BraveNo.ElementUtils;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    /// <summary>
    /// Opens every family (or project) file of a chosen folder and its subfolders and saves it in
    /// the running host's version; the host's backups of the saved files are deleted and the
    /// counts told.
    /// </summary>
    public class ExternalCommandUpgradeFamilies
    {
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements, bool projects)
        {
            List<string> files = ChooseFiles(uiApp, projects ? "*.rvt" : "*.rfa",
                projects ? Localization.GetString("messageSelectAnotherFolderProjects") : Localization.GetString("messageSelectAnotherFolder"));
            if (files == null)
            {
                return Autodesk.Revit.UI.Result.Cancelled;
            }
            int saved = SaveEach(uiApp, files, null);
            MessageBox.Show(
                string.Format(Localization.GetString("messageFilesUpgraded"), saved, uiApp.Application.VersionNumber, files.Count - saved),
                ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// The files of the folder the user picks and its subfolders, without the host's backups
        /// and the active document; null when the dialog is cancelled, or, with the user told,
        /// when the folder holds none.
        /// </summary>
        internal static List<string> ChooseFiles(UIApplication uiApp, string pattern, string emptyFolderMessage)
        {
            FolderBrowserDialog folderDlg = new FolderBrowserDialog();
            if (folderDlg.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(folderDlg.SelectedPath))
            {
                return null;
            }
            string active = uiApp.ActiveUIDocument?.Document.PathName;
            List<string> files = Directory.GetFiles(folderDlg.SelectedPath, pattern, SearchOption.AllDirectories)
                .Where(f => !CommonFunctions.CommonFunctions.CheckIfFileIsBackupFile(f) && Path.GetFullPath(f) != active)
                .ToList();
            if (files.Count == 0)
            {
                MessageBox.Show(emptyFolderMessage, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;
            }
            return files;
        }

        /// <summary>
        /// Opens each file, changes it in one transaction when change is given, saves it and then
        /// deletes the host's backups of it; the host's dialogs are answered meanwhile. Gives how
        /// many were saved; the others are logged.
        /// </summary>
        internal static int SaveEach(UIApplication uiApp, List<string> files, Action<Document> change)
        {
            int saved = 0;
            uiApp.DialogBoxShowing += DialogWindowsManager.Application_DialogBoxShowing;
            try
            {
                foreach (string file in files)
                {
                    Document doc = null;
                    try
                    {
                        doc = uiApp.Application.OpenDocumentFile(file);
                        if (change != null)
                        {
                            using (Transaction transaction = new Transaction(doc, ConfigAppDomain.GetComponentDisplayName()))
                            {
                                transaction.Start();
                                change(doc);
                                transaction.Commit();
                            }
                        }
                        doc.Save(FamilyVersionUpgrade.SetPreviewImageForSaveOptions(doc));
                        saved++;
                        FamilyUtility.DeleteBackupFiles(file);
                    }
                    catch (Exception ex)
                    {
                        LoggingUtilities.WriteToLogFileMessage(ex.Message, file);
                    }
                    finally
                    {
                        doc?.Close(false);
                    }
                }
            }
            finally
            {
                uiApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;
            }
            return saved;
        }
    }
}
