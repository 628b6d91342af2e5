/*
 * Batch-updates family files in a chosen folder. The user first answers a Yes/No prompt; No ends
 * the command and still returns Succeeded. After a folder is picked, every .rfa file under it,
 * including subfolders, is collected. An empty or cancelled selection, a search error or a folder
 * with no .rfa files returns Cancelled. A second prompt decides whether backup files are deleted,
 * and the work is handed to the UpdateFamilyManager constructor.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.Common;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;
using BraveNo.Utilities.AppDomainUtils;
using Ac.Mui;
using System.IO;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    /// <summary>
    /// Both attributes are applied to this class: transactions and regeneration are handled
    /// manually.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    class ExternalCommandUpdateFamilyWithParameter
    {
        
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (MessageBox.Show(Ac.Mui.Localization.GetString("messageMakeBuckUp"), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                HashSet<string> files = new HashSet<string>();
                string selectedPath = string.Empty;
                FolderBrowserDialog folderDlg = new FolderBrowserDialog();
                folderDlg.ShowDialog();
                string dirPath = string.Empty;
                // A cancelled folder dialog leaves SelectedPath empty, so cancelling is detected
                // here instead of through the dialog result.
                if (string.IsNullOrEmpty(folderDlg.SelectedPath))
                {
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
                else
                {
                    selectedPath = folderDlg.SelectedPath;

                    try
                    {
                        // The search is recursive. Any access or IO error during it is caught
                        // below and shown as a message.
                        string[] allfiles = System.IO.Directory.GetFiles(selectedPath, "*.rfa", System.IO.SearchOption.AllDirectories);
                        foreach (string f in allfiles)
                        {
                            files.Add(f);
                        }
                        // An empty search result stops the command here, so the backup question is
                        // only asked when there is work to do.
                        if (allfiles.Count()==0)
                        {
                            System.Windows.Forms.MessageBox.Show(
                                Ac.Mui.Localization.GetString("messageSelectAnotherFolder"), ConfigAppDomain.GetComponentDisplayName(),
                                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                            return Autodesk.Revit.UI.Result.Cancelled;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                         ex.Message, ConfigAppDomain.GetComponentDisplayName(),
                         MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return Autodesk.Revit.UI.Result.Cancelled;
                    }


                    if (files.Count > 0)
                    {
                        bool deleteBuckUpFiles = false;
                        if (MessageBox.Show(Ac.Mui.Localization.GetString("messageDeleteBuckUpFiles"), ConfigAppDomain.GetComponentDisplayName(), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            deleteBuckUpFiles = true;
                        }
                        // The manager is only constructed. It receives the file set, the
                        // delete-backups choice and the root folder.
                        UpdateFamilyManager manager = new UpdateFamilyManager(uiApp, files, deleteBuckUpFiles, selectedPath);
                    }
                }
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
