/*
 * Lets the user choose the categories that new shared parameters will target, then opens the
 * shared parameter creation dialog inside one transaction. In a project the category picker runs
 * first and offers only categories that allow parameter binding. In a family document the picker
 * is skipped and the category list stays null. The transaction is committed when the dialog
 * returns OK. It is rolled back on any other result, or on an exception, which is also shown in a
 * message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ac;
using BraveNo.Revit.Extentions.BID;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.Revit.SmartBrowser.SharedParameterCreationManager;
using BraveNo.Utilities.AppDomainUtils;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
	public class ExternalCommandCreateSharedParameters
	{
		public static Result AGAExecute(UIApplication uiApp, ref string message, ElementSet elements)
		{
			Document activeDocument = uiApp.ActiveUIDocument.Document;
			Document doc = uiApp.ActiveUIDocument.Document;

			List<Category> doNotFilterbyCategory = null;

			if (!doc.IsFamilyDocument)
			{
				var f = new ModifyElementsCategories(uiApp.ActiveUIDocument.Document);

				f.CategoryIds = null;
				f.MultiSelect = true;
				f.retrieveCategoriesWichOnlyAllowParameterBinding = true;
				f.DoNotCheckForElementsInModel = true;

				if (f.PromptSelectCategoryWithCategoryGroupingTabs() == true)
				{
					doNotFilterbyCategory = f.SelectedCategories;
				}
			}

			// In a project, cancelling the picker or confirming it with no category checked ends
			// the command as Cancelled without opening the dialog.
			if (doc.IsFamilyDocument || (doNotFilterbyCategory != null && doNotFilterbyCategory.Count > 0))
			{
				Transaction transactionTrans = new Transaction(
					activeDocument);
				transactionTrans.Start(CurrentComponent.Component.DisplayName);
				try
				{
					SharedParameterCreationManagerForm formSharedParameterCreationManager = new SharedParameterCreationManagerForm(uiApp);
					formSharedParameterCreationManager.CategoriesForParameterCreation = doNotFilterbyCategory;

					if (formSharedParameterCreationManager.ShowDialog() == DialogResult.OK)
					{
						// Commit and rollback run only while the status is still Started, so a
						// transaction no longer in that state is left as it is.
						if (transactionTrans.GetStatus() == TransactionStatus.Started)
						{
							transactionTrans.Commit();
						}

						return Result.Succeeded;
					}
					else
					{
						if (transactionTrans.GetStatus() == TransactionStatus.Started)
						{
							transactionTrans.RollBack();
						}

						return Result.Cancelled;
					}
				}
				catch (Exception ex)
				{
					if (transactionTrans.GetStatus() == TransactionStatus.Started)
					{
						transactionTrans.RollBack();
					}

					MessageBox.Show(ex.Message, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return Result.Cancelled;
				}
			}
			else
			{
				return Result.Cancelled;
			}
		}


	}
}
