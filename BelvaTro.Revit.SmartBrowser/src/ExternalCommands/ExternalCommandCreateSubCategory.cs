/*
 * Lets the user create subcategories through SubCategoryDataForm, but only in a family document.
 * The dialog runs inside an open transaction named after the component's display name. Closing it
 * with OK commits the transaction and returns Succeeded. Any other dialog result rolls the
 * transaction back and returns Cancelled. An exception also rolls it back, shows the exception
 * text in an error box and returns Cancelled. In a project document the command shows a localized
 * notice and returns Cancelled without starting a transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Windows.Forms;
using BelvaTro.Revit.SmartBrowser;
using BraveNo.Common;
using BelvaTro.Revit.SmartBrowser.Properties;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.SubCategoryManager;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandCreateSubCategory
    {
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            if (uiApp.ActiveUIDocument.Document.IsFamilyDocument)
            {
                // The transaction is started before the dialog is shown, so a rollback discards
                // every document change made while the dialog is open.
                Transaction transactionImport = new Transaction(doc);
                transactionImport.Start(CurrentComponent.Component.DisplayName);
                try
                {
                    // BuiltInCategory.INVALID is passed as the category argument; the form
                    // receives uiApp to reach the document.
                    SubCategoryManager.SubCategoryDataForm subDataForm = new SubCategoryManager.SubCategoryDataForm(uiApp, Autodesk.Revit.DB.BuiltInCategory.INVALID);
                    if (subDataForm.ShowDialog()==System.Windows.Forms.DialogResult.OK)
                    {
                        // Commit is attempted only while the transaction is still in the Started
                        // state, so a transaction that has already ended is left alone.
                        if (transactionImport.GetStatus() == TransactionStatus.Started)
                        {
                            transactionImport.Commit();
                        }
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                    else
                    { 
                      if (transactionImport.GetStatus() == TransactionStatus.Started)
                       {
                           transactionImport.RollBack();
                       }
                       return Autodesk.Revit.UI.Result.Cancelled;
                    } 
                }
                catch (Exception ex)
                {
                    // The transaction is rolled back before the message box is shown, so the
                    // document holds no pending changes while the error is displayed.
                    if (transactionImport.GetStatus() == TransactionStatus.Started)
                    {
                        transactionImport.RollBack();
                    }
                    System.Windows.Forms.MessageBox.Show(
                       ex.Message, ConfigAppDomain.GetComponentDisplayName(),
                       System.Windows.Forms.MessageBoxButtons.OK,
                       System.Windows.Forms.MessageBoxIcon.Error);
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(
                     Ac.Mui.Localization.GetString("messageCreateSubOnlyInFamilyDoc"), ConfigAppDomain.GetComponentDisplayName(),
                     System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return Autodesk.Revit.UI.Result.Cancelled;
            }
        }
    }
}
