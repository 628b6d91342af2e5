using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.FailuresHandling;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.Revit.SmartBrowser.SharedParameterCreationManager;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    /// <summary>
    /// Adds the shared parameters the user picks to every family file given: each is opened,
    /// changed in one transaction, saved and closed. The host's dialogs are answered meanwhile.
    /// </summary>
    public class UpdateFamilyManager
    {
        public UpdateFamilyManager(UIApplication uiApp, HashSet<string> files, bool deleteBuckUpFiles, string selectedPath)
        {
            var form = new SharedParameterCreationManagerForm(uiApp) { CreateInActiveDocument = false };
            if (form.ShowDialog() != DialogResult.OK) return;

            uiApp.DialogBoxShowing += DialogWindowsManager.Application_DialogBoxShowing;
            try
            {
                foreach (string file in files)
                {
                    if (CommonFunctions.CommonFunctions.CheckIfFileIsBackupFile(file)) continue;
                    Document familyDoc = null;
                    try
                    {
                        familyDoc = uiApp.Application.OpenDocumentFile(file);
                        Transaction transaction = new Transaction(familyDoc, ConfigAppDomain.GetComponentDisplayName());
                        FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
                        options.SetFailuresPreprocessor(new FailureManager());
                        transaction.SetFailureHandlingOptions(options);
                        transaction.Start();
                        form.CreateParameters(familyDoc);
                        transaction.Commit();
                        familyDoc.Save();
                    }
                    catch (Exception ex)
                    {
                        LoggingUtilities.WriteToLogFileMessage(Localization.GetString("messageFamilyNotUpdated", "Family not updated:") + " " + ex.Message, file);
                    }
                    finally
                    {
                        if (familyDoc != null && familyDoc.IsModifiable == false) familyDoc.Close(false);
                    }
                }
            }
            finally
            {
                uiApp.DialogBoxShowing -= DialogWindowsManager.Application_DialogBoxShowing;
            }

            if (deleteBuckUpFiles)
            {
                foreach (string file in Directory.GetFiles(selectedPath, "*.rfa", SearchOption.AllDirectories))
                {
                    if (CommonFunctions.CommonFunctions.CheckIfFileIsBackupFile(file)) File.Delete(file);
                }
            }
        }
    }
}
