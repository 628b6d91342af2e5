/*
 * Shows pairs of host and cutting elements (openings) from a Revit model in a tree and grid, and
 * lets the user edit or delete them. Each grid row carries an ElementInfoCS in the "AGAElementHid"
 * column whose AdditionalData is the ElementPair, and all rows of one pair share the pair GUID
 * column. Value edits go through the ElementPair inside a transaction, are saved with
 * ElementPairCollection and are passed to the analyzer held in COData. UpdateDataTableAfterInsert
 * brings BidDataHolder.DT in line with changed pairs and then rebuilds the tree. ViewGridRows
 * copies rows into the view table, filtering out hosts when the checkbox is cleared, and records
 * each copy in _newOldRows so that delete and edit can reach the source row.
 */
using System;
using System.Linq;
using System.Text;
using BraveNo.Revit.Extentions;
using BraveNo.Utilities;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using BraveNo.ElementUtils;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Repository;
using BraveNo.ElementExtentions;

using System.Data;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro.Services;
using BraveNo.Revit.WPFStyles.Forms;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.Extentions.BIDGUI;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions.Migrate2013.Schedules;
using BraveNo.Revit.UnitUtilities;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.CutOpeningPro.Services.ModelAnylyzerForElementPair;
using BraveNo.Revit.CutOpeningPro.Forms.MenuControllers;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.ElementViewController;
using BraveNo.Revit.Extentions.BIDGUI.BidDataTableBuilder;
using UserControls = BraveNo.Revit.Extentions.BIDGUI.UserControls;
using CommandManager = BraveNo.Revit.Extentions.BIDGUI.CommandManager;

namespace BraveNo.Revit.CutOpeningPro.Forms.Controllers
{
	/// <summary>
	/// Extends UcBidData with opening-specific editing, colouring, host filtering and DataTable
	/// synchronisation.
	/// </summary>
	public class UcBidDataDampers : UserControls.UcBidData
	{
		/// <summary>
		/// Stays null until CreateShowOpeningHostCheckBox runs, and while it is null ViewGridRows
		/// behaves as if it were checked.
		/// </summary>
		public CheckBox checkBoxShowHost;
		public TreeViewContexMenu TreeViewMenu;
		/// <summary>
		/// Read by the change-value handler and by AddNewElementPairRowsForDataTable without a null
		/// check, so it must be set through COData before those paths run.
		/// </summary>
		private ModelDataAnalyzerOld _coData;
		/// <summary>
		/// Only stored and exposed through MappingConfig; nothing in this class reads it.
		/// </summary>
		private MappingInfo _mappingConfig;

		public void menuItemDeleteOpeningRows_Click(object sender, EventArgs e)
		{
			// Hands the delete work to TaskExecutor with ModelessDomainName instead of running it
			// directly in the click handler.
			TaskExecutor.ExecuteTaskModalOrModless(() =>
			{
				menuItemDeleteOpeningRows_ClickTask(sender, e);
			}, ModelessDomainName);
		}

		/// <summary>
		/// Deletes every selected grid row, the source row it was copied from, and the model
		/// elements behind those rows, all within one transaction; with no selection it only hides
		/// progress.
		/// </summary>
		private void menuItemDeleteOpeningRows_ClickTask(object sender, EventArgs e)
		{
			if (dataGridView.SelectedRows.Count > 0)
			{
				try
				{
					// The transaction is named from sender.ToString(), so the caller decides the
					// name.
					StartTransaction(sender.ToString());

					if (BeforeDelete != null)
					{
						BeforeDelete.Invoke(sender, e);
					}

					List<DataRow> dataRowList = new List<DataRow>(dataGridView.SelectedRows.Count);
					ElementSet elementSet = new ElementSet();

					foreach (DataGridViewRow dataGridViewRow in dataGridView.SelectedRows)
					{
						// Rows are collected first and deleted in a later loop, because deleting
						// them here would change the SelectedRows collection while it is being
						// enumerated.
						dataRowList.Add(((DataRowView)dataGridViewRow.DataBoundItem).Row);

						// Elements are collected only when the grid has the element column;
						// without it only table rows are removed, the set stays empty and
						// DeleteElements is skipped.
						if (dataGridViewRow.DataGridView.Columns.Contains("AGAElementHid"))
						{
							ExtractElementForDelete(elementSet, dataGridViewRow);
						}
					}


					DataTable dataTable = (DataTable)dataGridView.DataSource;

					Ac.ProgressBar.Progress.Show(Ac.Mui.Localization.GetString("messageBoxCaptionDeletingElements"), true);
					Ac.ProgressBar.Progress.ProgressMargue();

					int n1 = dataRowList.Count;
					int n2 = dataRowList.Count;

					for (int ji = 0; ji < dataRowList.Count; ji++)
					{

						Ac.ProgressBar.Progress.SetComment(string.Format(Ac.Mui.Localization.GetString("messageDeletingElement"), n1.ToString(), n2));

						// The source row is looked up before its mapping is removed, so both the
						// view row and the row it was copied from get deleted.
						var row2 = _newOldRows[dataRowList[ji]];

						_newOldRows.Remove(dataRowList[ji]);

						row2.Delete();
						dataRowList[ji].Delete();

						// This matches only the last loop index, so this AfterDelete call comes
						// after the final row is gone.
						if (n1 - 1 == ji)
						{
							if (AfterDelete != null)
							{
								if (AfterDelete != null)
								{
									AfterDelete.Invoke(sender, e);
								}
							}
						}
					}


					if (elementSet != null && elementSet.Size > 0)
					{
						// An optional filter on BidDataHolder may replace the set, and only its
						// result is deleted.
						if (BidDataHolder.FilterElementsForDelete != null)
						{
							elementSet = BidDataHolder.FilterElementsForDelete.Invoke(elementSet);
						}

						//Deleting
						DeleteElements(elementSet);
					}


					//  For GUI item
					if (AfterDeletedAllOfSelected != null)
					{
						AfterDeletedAllOfSelected.Invoke(sender, e);
					}

					//Deleting Ending
					ProgressUtilities.Hide();

					// The tree is rebuilt before EndTransaction commits, while the transaction is
					// still open.
					UpdateTree();

					EndTransaction(false, false);
				}
				catch (Exception ex)
				{
					// The exception is not rethrown. A non-modal report form gets the caption, the
					// component name and both version strings, and execution continues into
					// finally.
					FormReportIssue formRessue = new FormReportIssue(ex, Ac.Mui.Localization.GetString("messageBoxCaptionDeletingElements"), Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), BidDataHolder.DocumentHolder.CurrentProjectDocument.GetAppVersion(), BidDataHolder.DocumentHolder.UiApp.Application.VersionName);
					formRessue.Show();
				}
				finally
				{
					// Runs after the commit on success and also after any reported exception; the
					// first argument is true only here, so this call closes whatever is still open
					// after a failure. AfterDelete then fires again, so handlers see it twice on
					// the normal path.
					EndTransaction(true, false);
					if (AfterDelete != null)
					{
						AfterDelete.Invoke(sender, e);
					}
				}
			}

			// This runs outside the selection check, so it also covers the case where nothing was
			// selected.
			ProgressUtilities.Hide();
		}



		/// <summary>
		/// Handles only columns listed in AdditionalHtmlOpeningColumns and passes every other
		/// column to the base handler. Only the first selected column is used, even when several
		/// are selected.
		/// </summary>
		public override void menuItemChangeValue_ClickTask(object sender, EventArgs e)
		{
			List<DataGridViewColumn> selectedColumns = DgvUtils.GetSelectedColumns(dataGridView);

			if (selectedColumns != null && selectedColumns.Count > 0)
			{
				string columnName = selectedColumns[0].Name;

				if (!string.IsNullOrWhiteSpace(columnName) && GlobalParametersOpenings.AdditionalHtmlOpeningColumns().Contains(columnName))
				{
					// Turned off for the whole edit and turned back on after the finally block.
					// The catch does not rethrow, so it is restored after a failure too.
					ExecuteUpdater = false;
					try
					{

						// The selection is widened to the cutting-element row of each pair it
						// touches. Selecting the host row and the cutting row of the same pair
						// yields a single row, because pair GUIDs are taken distinct.
						List<DataGridViewRow> rows = CollectSelectedCuttingElementRows();

						if (!CollectionUtils.IsNullOrEmpty(rows))
						{

							// The marking column is edited as text with no unit. Every other
							// column is edited as a double length in the document's units.
							FormGetValue form = new FormGetValue(Ac.Mui.Localization.GetString("ChangeValueForm"), dataGridView.SelectedCells[0], columnName == "globalCaptionMarking" ? StorageType.String : StorageType.Double, BidDataHolder.DocumentHolder.CurrentProjectDocument.GetUnits(), columnName == "globalCaptionMarking" ? UnitType.UT_Undefined : UnitType.UT_Length);

							if (form.ShowDialog() == DialogResult.OK)
							{
								//This prevents DataGridView Controler to start programatically changing the values
								AllowCellValueChanged = false;

								// DataGridView.ToString includes the type name, so an edit raised
								// by the grid is named with the localized form caption; any other
								// sender supplies its own text.
								StartTransaction(!sender.ToString().ToLower().Contains("datagrid") ? sender.ToString() : Ac.Mui.Localization.GetString("ChangeValueForm"));

								List<ElementPair> updatedPairResults = new List<ElementPair>();

								for (int i = 0; i < rows.Count; i++)
								{
									try
									{
										// A failure on one row is swallowed so the remaining rows
										// are still processed; that row's cell is not updated.
										string valueString = SetOpeningValueByDgvRownAndColumnName(rows[i], columnName, form.ReturnValueObject, ref updatedPairResults);

										// The cell gets the reformatted string rather than the raw
										// input, so it shows the value as the document units
										// format it.
										rows[i].Cells[columnName].Value = valueString;

										// Mirrors the new value into BidDataHolder.DT and the tree
										// row collection through _newOldRows, so the source table
										// matches the view.
										BidDataUtils.UpdateValueInDataTableAndTreeRowsCollection(BidDataHolder.DT, rows[i], columnName, valueString, ref _newOldRows);

									}
									catch
									{
									}
								}


								// When the grid raised the edit, EndEdit commits the pending cell
								// edit; any error from this is ignored.
								if (sender.ToString().ToLower().Contains("datagrid"))
								{
									try
									{
										(sender as DataGridView).EndEdit();
									}
									catch
									{

									}
								}
								// Only pairs that were actually changed, which means opening rows,
								// go to the analyzer and are persisted. If no row was an opening,
								// neither happens.
								if (!CollectionUtils.IsNullOrEmpty(updatedPairResults))
								{
									_coData.UpdateInsertedElementPairs(updatedPairResults);

									//Noglabā instances izmašinu sarakstā un arī atjauno kā xml failu
									ElementPairCollection.SaveElementPairsWithUpdateExisting(BidDataHolder.DocumentHolder.CurrentProjectDocument, updatedPairResults);
								}

								// Commits the edits; the EndTransaction(true, false) call in
								// finally still runs afterwards, as in the delete handler.
								EndTransaction(false, false);

							}


						}
					}
					catch (Exception ex)
					{
						FormReportIssue formRessue = new FormReportIssue(ex, Ac.Mui.Localization.GetString("ChangeValueForm"), Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), BidDataHolder.DocumentHolder.CurrentProjectDocument.GetAppVersion(), BidDataHolder.DocumentHolder.UiApp.Application.VersionName);
						formRessue.Show();
					}
					finally
					{
						// Runs after the commit and also after a reported exception, closing
						// whatever is still open.
						EndTransaction(true, false);
					}

					// Reached after an error as well, because the catch above does not rethrow.
					AllowCellValueChanged = true;
					ExecuteUpdater = true;
				}
				else
				{
					//Elementiem kuri noglabā Compound structure vai Duct, vai SHafts vai veidus noņem no saraksta iepriekšējo 
					base.menuItemChangeValue_ClickTask(sender, e);
				}
			}

		}

		/// <summary>
		/// Applies one converted input value to the ElementPair of a cutting-element row and
		/// returns the text for the cell. The pair is added to updatedPairs only when the element
		/// is an opening; otherwise only the returned string reflects the input. A null list is
		/// replaced with a new one first.
		/// </summary>
		private string SetOpeningValueByDgvRownAndColumnName(DataGridViewRow dgvRow, string columnName, object value, ref List<ElementPair> updatedPairs)
		{
			if (updatedPairs == null)
			{
				updatedPairs = new List<ElementPair>();
			}

			ElementInfoCS elementInfo = BidDataUtils.GetElementInfoFromDataGridRow(dgvRow, null, false);

			// Edits go through the pair stored on the row's element info, not through the element
			// itself.
			ElementPair pairOfCurrentElement = elementInfo.AdditionalData as ElementPair;

			string valueStringToReturn = string.Empty;

			// Marking is text, so it is returned unchanged and gets no unit conversion.
			if (columnName == "globalCaptionMarking")
			{
				valueStringToReturn = value as string;

				if (CommonOpening.IsOpening(elementInfo))
				{
					pairOfCurrentElement.MarkingValue = valueStringToReturn;
					// The value is stored on the pair first and then applied, which is the same
					// order every offset branch below uses.
					pairOfCurrentElement.AssignMarkingValue(BidDataHolder.DocumentHolder.UiApp);
					updatedPairs.Add(pairOfCurrentElement);
				}

			}
			else
			{
				///Maināmā vērtība ir nokonvertīta, un atkarībā no parametra tipa atbilstošā mērvienībā
				double valueDouble = MyUnit.ConvertToApiFromVisibleStringValue((string)value, BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length);

				// Rows that are not openings still have their value converted and reformatted, but
				// no pair is changed or recorded.
				if (CommonOpening.IsOpening(elementInfo))
				{
					// Each case stores the length on the pair, calls the matching apply method,
					// then records the pair for saving; any other column name changes nothing on
					// the pair.
					switch (columnName)
					{
						case "globalCaptionCutOffset":
							pairOfCurrentElement.CutOffset = valueDouble;
							pairOfCurrentElement.SetCutOffset();
							updatedPairs.Add(pairOfCurrentElement);
							break;
						case "globalCaptionDepthOffset":
							pairOfCurrentElement.DepthOffset = valueDouble;
							pairOfCurrentElement.SetDepthOffset();
							updatedPairs.Add(pairOfCurrentElement);
							break;
						case "globalCaptionAdditionalTopCutOffset":
							pairOfCurrentElement.AdditionalTopCutOffset = valueDouble;
							pairOfCurrentElement.SetAdditionalTopCutOffset();
							updatedPairs.Add(pairOfCurrentElement);
							break;
						case "globalCaptionAdditionalBottomCutOffset":
							pairOfCurrentElement.AdditionalBottomCutOffset = valueDouble;
							pairOfCurrentElement.SetAdditionalBottomCutOffser();
							updatedPairs.Add(pairOfCurrentElement);
							break;
					}

				}

				//Ģenerēšanas funkcija palīdz nodrošināt, to lai visi skaitliskie parametri tiktu noapaļoti tabulā tieši tādi, pēc kādiem noformātiem ir
				valueStringToReturn = MyUnit.ConvertFromApiToVisibleStringValue(valueDouble, BidDataHolder.DocumentHolder.CurrentProjectDocument, UnitType.UT_Length, true, null);

			}

			return valueStringToReturn;
		}

		/// <summary>
		/// Must be assigned before a value edit or an insert update runs, because both dereference
		/// the field.
		/// </summary>
		public Services.ModelAnylyzerForElementPair.ModelDataAnalyzerOld COData
		{
			get { return _coData; }
			set { _coData = value; }
		}


		public MappingInfo MappingConfig
		{
			get { return _mappingConfig; }
			set { _mappingConfig = value; }
		}

		/// <summary>
		/// Installs NodeSorter as the tree's comparer for sorting nodes, except in designer mode.
		/// </summary>
		public UcBidDataDampers() : base()
		{
			if (!DesignMode)
			{
				treeView.TreeViewNodeSorter = new NodeSorter();
			}
		}



		/// <summary>
		/// The call order matters. Context menu items must exist before they are inserted and
		/// copied into menu strip items, and those items must exist before they are assigned to
		/// command UIs and placed in the menu strip. HideCommands runs last, over the finished
		/// menus.
		/// </summary>
		public override void InitializeCommandsManager(BidDataCommandsController predefinedCommandsController)
		{
			this.CommandsController = predefinedCommandsController;
			CommandsController.CreateSideMenuPlaceHolder();
			CommandsController.CreateContextMenu();
			CommandsController.RegisterExecutors(new List<CommandManager.CommandExecutor> { new CommandManager.ToolStripMenuItemCommandExecutor() });
			CommandsController.AddCommandsToCommandManager();
			CommandsController.CreateContextMenuItems();
			// Gets the same "AGAElementHid" column that rows use to carry their ElementInfoCS.
			_elementViewControl = new ElementViewControl(this, "AGAElementHid", DocumentHolder);
			_elementViewControl.InitializeConroller();
			CommandsController.AssignMenuStripItemInstancesToCommandUiInstances();
			CommandsController.InsertToolStripItemsToContextMenu(CommandsController.contextMenuStrip, GlobalConstants.GetMainElementContextMenuCommandsOrder(true));
			CommandsController.CreateMenuStripItemsFromContexMenuItems();
			CommandsController.AssignMenuStripInstancesToCommandUiInstances();

			// A structural-openings controller gets its own main menu order; every other
			// controller gets the general openings order.
			if (predefinedCommandsController is BidDataMenuCommands_StructuralOpenings)
				CommandsController.InsertMenuStripItemsToMenuStripControl(GlobalParametersOpenings.GetMainElementCommandsOrderForStructuralOpeningsWithElementViewControl());
			else
				CommandsController.InsertMenuStripItemsToMenuStripControl(GlobalParametersOpenings.GetMainElementCommandsOrderWithElementViewControl());

			CommandsController.HideCommands();
		}
		/// <summary>
		/// Localizes the headers of opening-specific columns after the base headers are set. Each
		/// column is checked first, so missing columns are skipped. An exception stops the
		/// remaining headers and is swallowed.
		/// </summary>
		public override void SetGridMultiLanguage()
		{
			base.SetGridMultiLanguage();

			try
			{

				if (dataGridView.Columns.Contains("globalCaptionOpeningShape"))
				{
					dataGridView.Columns["globalCaptionOpeningShape"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionOpeningShape");
				}

				if (dataGridView.Columns.Contains("globalCaptionCutOffset"))
				{
					dataGridView.Columns["globalCaptionCutOffset"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionCutOffset");
				}
				if (dataGridView.Columns.Contains("globalCaptionDepthOffset"))
				{
					dataGridView.Columns["globalCaptionDepthOffset"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionDepthOffset");
				}
				if (dataGridView.Columns.Contains("globalCaptionAdditionalTopCutOffset"))
				{
					dataGridView.Columns["globalCaptionAdditionalTopCutOffset"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionAdditionalTopCutOffset");
				}
				if (dataGridView.Columns.Contains("globalCaptionAdditionalBottomCutOffset"))
				{
					dataGridView.Columns["globalCaptionAdditionalBottomCutOffset"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionAdditionalBottomCutOffset");
				}
				if (dataGridView.Columns.Contains("globalCalculatedElevation"))
				{
					dataGridView.Columns["globalCalculatedElevation"].HeaderText = Ac.Mui.Localization.GetString("globalCalculatedElevation");
				}
				if (dataGridView.Columns.Contains("globalCaptionOpeningLevel"))
				{
					dataGridView.Columns["globalCaptionOpeningLevel"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionOpeningLevel");
				}

				if (dataGridView.Columns.Contains("globalCaptionMarking"))
				{
					dataGridView.Columns["globalCaptionMarking"].HeaderText = Ac.Mui.Localization.GetString("globalCaptionMarking");
				}
				if (dataGridView.Columns.Contains("globalElevationCalculationType"))
				{
					dataGridView.Columns["globalElevationCalculationType"].HeaderText = Ac.Mui.Localization.GetString("globalElevationCalculationType");
				}
				if (dataGridView.Columns.Contains("globalElevationCalculationPosition"))
				{
					dataGridView.Columns["globalElevationCalculationPosition"].HeaderText = Ac.Mui.Localization.GetString("globalElevationCalculationPosition");
				}



			}
			catch
			{

			}

		}


		/// <summary>
		/// Sets the back colour and read-only state of every cell when performColoring is on.
		/// Hidden columns are skipped; grouping columns are coloured by schedule state or pair
		/// state. Other columns are coloured by the row's ParameterInfo entry, or by opening rules
		/// when the row has no such entry.
		/// </summary>
		public override void ColorCells()
		{
			if (performColoring)
			{
				if (dataGridView.Rows != null && dataGridView.Rows.Count > 0 && dataGridView.Columns != null && dataGridView.Columns.Count > 0)
				{
					foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
					{
						// The try covers one row, so an error ends colouring for that row only and
						// the loop goes on to the next row.
						try
						{
							// A missing list is treated as empty, so every non-group column of
							// that row takes the no-parameter branch below.
							List<ParameterInfo> parameterInfoList = dataGridViewRow.Cells["ParameterInfoList"].Value as List<ParameterInfo>;

							if (parameterInfoList == null)
							{
								parameterInfoList = new List<ParameterInfo>();
							}

							// Rows without element info are not coloured at all.
							ElementInfoCS ielementInfo = dataGridViewRow.Cells["AGAElementHid"].Value as ElementInfoCS;

							if (parameterInfoList != null && ielementInfo != null)
							{
								foreach (DataGridViewColumn dgvColumn in dataGridView.Columns)
								{
									// Programmatic sort mode means clicking a header does not sort
									// the grid automatically.
									dgvColumn.SortMode = DataGridViewColumnSortMode.Programmatic;

									if (!base.BidDataHolder.HiddenColumns.Any(hC => hC == dgvColumn.Name) && !GroupFields.Any(gF => gF == dgvColumn.Name))
									{
										/// Kolonnu non Group
										if (!parameterInfoList.Any(pI => pI.Name == dgvColumn.Name))
										{
											// Applies to cutting-element rows whose column is not
											// a selected parameter, such as the opening offset
											// columns.
											if (!BidDataHolder.SelectedParameters.Any(pI => pI.Name == dgvColumn.Name) && ielementInfo.AdditionalElement != null && ielementInfo.AdditionalElement is CuttingElement)
											{
												if (BidDataHolder.ReadOnlyColumnsColumns.Any(rC => rC == dgvColumn.Name))
												{
													dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
													dataGridViewRow.Cells[dgvColumn.Name].ReadOnly = true;

												}

												try
												{
													// Round openings lock the additional top and bottom
													// offsets. If AdditionalData is not an ElementPair,
													// the access throws, the error is swallowed and the
													// cells stay as they were.
													if ((ielementInfo.AdditionalData as ElementPair).CurrentElementForm == OpeningShape.Round)
													{
														if (dgvColumn.Name == "globalCaptionAdditionalTopCutOffset" || dgvColumn.Name == "globalCaptionAdditionalBottomCutOffset")
														{
															dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
															dataGridViewRow.Cells[dgvColumn.Name].ReadOnly = true;
														}
													}
												}
												catch
												{

												}

											}
											else if (GlobalConstantsBid.BidGroupingParameters.Contains(dgvColumn.Name))
											{
												dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
												dataGridViewRow.Cells[dgvColumn.Name].ReadOnly = true;
											}
											else
											{
												// Any other column the element has no parameter for
												// is marked with the no-parameter colour and locked.
												dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_noParameter;
												dataGridViewRow.Cells[dgvColumn.Name].ReadOnly = true;
											}
										}

										/// Kolonna atbilst ReadOnly, Nav grupēšanas būtībā
										else if (ielementInfo.ReadOnly)
										{
											// A read-only element locks every column for which it
											// has a parameter.
											dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
											dataGridViewRow.Cells[dgvColumn.Name].ReadOnly = true;
										}
										else
										{
											var paramInfo = parameterInfoList.Where(pIQ => pIQ.Name == dgvColumn.Name).FirstOrDefault();

											if (paramInfo != null)
											{
												// Locks read-only, virtual and type-name parameters,
												// plus one built-in parameter that is matched by its
												// integer id.
												if (paramInfo.IsReadOnly || paramInfo.Virtual || paramInfo.mlCode == "globalCaptionType" || (int)paramInfo.BuiltinParam == -1002050)
												{
													dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_readOnlyValue;
													dataGridViewRow.Cells[dgvColumn.Name].ReadOnly = true;
												}
												else if (paramInfo.IsShared)
												{
													// A shared parameter gets the shared colour, and
													// this takes precedence over the type-parameter
													// colour; both remain editable.
													dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_sharedParameter;
												}
												else if (!paramInfo.Instance)
												{
													dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_typeParameter;
												}

												/// Parametrus krāso kā vēl ir parametrs kuru nevar iekļaut Scheduļos
												if (BidDataHolder.ScheduleColorController != null && SchedulableFieldColorController._isChecked && BidDataHolder.ScheduleColorController.SchedulableFields != null && !BidDataHolder.ScheduleColorController.SchedulableFields.Any(x => x.ParameterId != ElementId.InvalidElementId && x.ParameterId.IntegerValue == paramInfo.ParameterId))
												{
													// This check runs after the branches above and
													// overrides their colour, including the read-only
													// colour, when the parameter id is not among the
													// schedulable fields.
													dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_NotSchedulableField;
												}
											}

										}
									}
									///Colummn is Group
									else if (BidDataHolder.ScheduleColorController != null && SchedulableFieldColorController._isChecked && BidDataHolder.ScheduleColorController.SchedulableFields != null && GroupFields.Any(gF => gF == dgvColumn.Name))
									{
										/// 2021.11.22 Ja nevar iekļaut Scheduļos tad kolonnu nokrāso kā neiekļaujamu
										if (BidDataHolder.BidDataPredefinedParameters == null)
										{
											// Built once on first use and cached on BidDataHolder
											// for later rows.
											BidDataHolder.BidDataPredefinedParameters = BidDataBidGroupingConstants.GetBidGroupingParameterInfos(BidDataHolder.AddBidGoupingParameters);
										}
										var paramInfo = BidDataHolder.BidDataPredefinedParameters.Where(pIQ => pIQ.Name == dgvColumn.Name).FirstOrDefault();

										if (paramInfo != null)
										{
											if (!BidDataHolder.ScheduleColorController.SchedulableFields.Any(x => x.ParameterId != ElementId.InvalidElementId && x.ParameterId.IntegerValue == paramInfo.ParameterId))
											{
												dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.Color_NotSchedulableField;
											}
											else if (GlobalConstantsBid.ScheduleNoFiltersparameters.Contains(paramInfo.ParameterId))
											{
												// A schedulable field that cannot be filtered gets
												// its own colour; a field that is schedulable and
												// filterable keeps its existing colour.
												dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.NotFilterableSchedulaleFieldColor;
											}
										}
									}
									//Ir grupēšanas pazīme krāso iekš šīs tabulas atšķirīgi nekā iekš citām
									else if (GroupFields.Any(gF => gF == dgvColumn.Name))
									{
										if (ielementInfo != null && ielementInfo.AdditionalElement != null && ielementInfo.AdditionalElement is CuttingElement)
										{
											// For cutting-element rows, the colour of grouping
											// columns comes from the pair's PairStateType.
											dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = ElementChangeTypeUtils.GetDataGridViewGroupingColor((ielementInfo.AdditionalData as ElementPair).PairStateType);
										}
										else
										{
											dataGridViewRow.Cells[dgvColumn.Name].Style.BackColor = GlobalColorValues.GroupingParameter;
										}
									}
								}
							}
						}
						catch
						{

						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one column to tableLayoutPanelDynamic and places a new checked checkbox in row 0 of
		/// it. If the panel is not found, nothing happens. Calling this again adds another column
		/// and checkbox and repoints the field.
		/// </summary>
		public void CreateShowOpeningHostCheckBox()
		{
			try
			{
				TableLayoutPanel tlp = GuiControlUtils.GetControlByName(this, "tableLayoutPanelDynamic") as TableLayoutPanel;

				if (tlp != null)
				{
					tlp.SuspendLayout();

					tlp.ColumnCount += 1;
					tlp.ColumnStyles.Add(new ColumnStyle());

					checkBoxShowHost = new CheckBox();
					checkBoxShowHost.Name = "checkBoxShowHost";
					checkBoxShowHost.Text = Ac.Mui.Localization.GetString("checkBoxShowHost"); ;
					checkBoxShowHost.AutoSize = true;
					checkBoxShowHost.Anchor = AnchorStyles.Left;
					checkBoxShowHost.BringToFront();
					// Checked is set before the handler is attached, so creating the checkbox does
					// not trigger a refresh.
					checkBoxShowHost.Checked = true;
					checkBoxShowHost.CheckedChanged += checkBoxShowHost_CheckedChanged;
					tlp.Controls.Add(checkBoxShowHost, tlp.ColumnCount - 1, 0);

					tlp.ResumeLayout();
					tlp.PerformLayout();
				}
			}
			catch (Exception)
			{
			}
		}


		/// <summary>
		/// Refresh tree  menu changing checkboxState
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void checkBoxShowHost_CheckedChanged(object sender, EventArgs e)
		{
			// Replays the tree selection for the current node with a null sender, so the view is
			// refreshed without changing the selected node.
			treeView_AfterSelect(null, new TreeViewEventArgs(this.treeView.SelectedNode));
		}


		/// <summary>
		/// When the checkbox is cleared, copies rows from the node and all its descendants,
		/// visiting children first, and keeps only rows with no AdditionalElement or a
		/// CuttingElement, so host rows are dropped. Deleted and detached rows are skipped. Only
		/// the target table's columns are copied, and each copy is mapped to its source in
		/// _newOldRows.
		/// </summary>
		public override void ViewGridRows(System.Data.DataTable t, System.Windows.Forms.TreeNode node, List<ElementInfoCS> viewOnlyElements)
		{
			if (checkBoxShowHost == null || (checkBoxShowHost != null && checkBoxShowHost.Checked))
			{
				base.ViewGridRows(t, node, viewOnlyElements);
			}
			else
			{
				foreach (TreeNode childNode in node.Nodes)
				{
					ViewGridRows(t, childNode, viewOnlyElements);
				}

				if (this.TreeRows.ContainsKey(node))
				{
					foreach (DataRow dataRow in TreeRows[node])
					{
						if (dataRow.RowState != DataRowState.Deleted && dataRow.RowState != DataRowState.Detached)
						{
							ElementInfoCS opEI = BidDataUtils.GetElementInfoFromDataGridRow(dataRow, null, false);
							if (opEI != null)
							{
								if (opEI.AdditionalElement == null || opEI.AdditionalElement is CuttingElement)
								{
									// An empty or null viewOnlyElements means no filter is
									// applied.
									if (CollectionUtils.IsNullOrEmpty(viewOnlyElements) || !CheckIfRowShouldBeOmmited(dataRow, viewOnlyElements))
									{
										DataRow newDataRow = t.NewRow();
										foreach (DataColumn col in t.Columns)
										{
											newDataRow[col.ColumnName] = dataRow[col.ColumnName];
										}
										_newOldRows.Add(newDataRow, dataRow);
										t.Rows.Add(newDataRow);
									}
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Returns true only when the row's pair equals the pair of none of viewOnlyElements. Any
		/// exception, such as a missing column or a value that is not ElementInfoCS, keeps the row.
		/// </summary>
		protected override bool CheckIfRowShouldBeOmmited(DataRow row, List<ElementInfoCS> viewOnlyElements)
		{
			try
			{
				bool omit = !viewOnlyElements.Any(x => ElementPairUtils.IsEqual((x.AdditionalData as ElementPair), ((row["AGAElementHid"] as ElementInfoCS).AdditionalData as ElementPair)));
				if (omit)
					return true;

			}
			catch
			{
				;
			}

			return false;
		}


		/// <summary>
		/// Returns null when an exception occurs, whereas CollectSelectedCuttingElementRows returns
		/// an empty list in that case.
		/// </summary>
		public List<DataGridViewRow> CollectCuttingElementRows()
		{
			try
			{
				List<string> pairGuids = TableBuilderExtensions.GetDistinctPairGuids(dataGridView);
				return CollectCuttingElementRowsByPairGuids(pairGuids);
			}
			catch
			{

			}
			return null;
		}
		public List<DataGridViewRow> CollectSelectedCuttingElementRows()
		{
			List<DataGridViewRow> returnList = new List<DataGridViewRow>();

			try
			{
				List<DataGridViewRow> rows = DgvUtils.GetSelectedRows(dataGridView);
				if (!CollectionUtils.IsNullOrEmpty(rows))
				{
					List<string> pairGuids = TableBuilderExtensions.GetDistinctPairGuids(rows);
					return CollectCuttingElementRowsByPairGuids(pairGuids);
				}
			}
			catch
			{

			}
			return returnList;
		}

		/// <summary>
		/// For each GUID, finds that pair's rows and keeps only the cutting-element row. Given GUID
		/// A with a host and a cutting row and GUID B with only a host row, the result is one row.
		/// </summary>
		public List<DataGridViewRow> CollectCuttingElementRowsByPairGuids(List<string> pairGuids)
		{
			List<DataGridViewRow> collectedRows = new List<DataGridViewRow>();
			if (!CollectionUtils.IsNullOrEmpty(pairGuids))
			{
				foreach (var pairGuid in pairGuids)
				{
					List<DataGridViewRow> pairRows = DgvUtils.FindRowsByColumnsAndValue(dataGridView, GlobalParametersOpenings.ColumnName_PairGuid, pairGuid);

					if (!CollectionUtils.IsNullOrEmpty(pairRows))
					{
						DataGridViewRow interferenceRow = TableBuilderExtensions.GetInterferenceElementRow(pairRows, typeof(CuttingElement));
						if (interferenceRow != null)
						{
							collectedRows.Add(interferenceRow);
						}
					}
				}
			}
			return collectedRows;
		}

		/// <summary>
		/// For each pair: if rows exist, a Delete state removes them and any other state refreshes
		/// them. With no rows but sub-pairs, the sub-pair rows are removed and new rows are added
		/// for the pair. With neither, new rows are added unless the state is Delete. AcceptChanges
		/// and UpdateTree run once at the end; a null or empty list does nothing at all.
		/// </summary>
		internal void UpdateDataTableAfterInsert(List<ElementPair> updatedPairs)
		{


			if (!CollectionUtils.IsNullOrEmpty(updatedPairs))
			{
				for (int i = 0; i < updatedPairs.Count; i++)
				{
					List<DataRow> pairRows = DtUtilities.FindRowsByColumnsAndValue(BidDataHolder.DT, GlobalParametersOpenings.ColumnName_PairGuid, updatedPairs[i].PairGuid);

					if (!CollectionUtils.IsNullOrEmpty(pairRows))
					{
						// Special case - if changeType is delete - just delete resultset rows and continue
						if (updatedPairs[i].PairStateType == ElementChangeType.Delete)
						{
							foreach (DataRow row in pairRows)
							{
								try
								{
									// Rows.Remove takes the row out immediately instead of marking
									// it deleted; failures are ignored.
									BidDataHolder.DT.Rows.Remove(row);
								}
								catch { }
							}
						}

						else
						{
							UpdatePairDataTableRows(updatedPairs[i], pairRows);
						}

					}
					else if (!CollectionUtils.IsNullOrEmpty(updatedPairs[i].SubElementPairs))
					{
						foreach (ElementPair sep in updatedPairs[i].SubElementPairs)
						{
							List<DataRow> subPairRow = DtUtilities.FindRowsByColumnsAndValue(BidDataHolder.DT, GlobalParametersOpenings.ColumnName_PairGuid, sep.PairGuid);

							if (!CollectionUtils.IsNullOrEmpty(subPairRow))
							{
								foreach (DataRow row in subPairRow)
								{
									try
									{
										BidDataHolder.DT.Rows.Remove(row);
									}
									catch { }
								}
							}
						}

						if (!CollectionUtils.IsNullOrEmpty(pairRows))
						{
							UpdatePairDataTableRows(updatedPairs[i], pairRows);
						}
						else
						{
							AddNewElementPairRowsForDataTable(updatedPairs[i]);
						}

					}


					//Jaunie opening/cuttingElements pair ir jāpievieno DataTable
					else if (updatedPairs[i].PairStateType != ElementChangeType.Delete)
					{
						AddNewElementPairRowsForDataTable(updatedPairs[i]);

					}


				}


				// Clears row states so the newly added rows become Unchanged before the tree is
				// rebuilt.
				BidDataHolder.DT.AcceptChanges();

				UpdateTree();
			}

		}


		/// <summary>
		/// Adds a host row and then a cutting row for the pair. Each gets a fresh COPseudoUID and
		/// the pair GUID that later lookups group by, and a row is skipped if its element info is
		/// null. Calling this twice for one pair adds duplicate rows, so callers look for existing
		/// rows first.
		/// </summary>
		public void AddNewElementPairRowsForDataTable(ElementPair elementPair)
		{
			ElementInfoCS hostInfo = ElementPairUtils.GetPairsHostElementInfo(elementPair);
			if (hostInfo != null)//should not be null
			{
				DataRow hostRow;

				hostRow = BidDataHolder.DT.NewRow();

				hostRow["COPseudoUID"] = Guid.NewGuid().ToString();

				hostRow[GlobalParametersOpenings.ColumnName_PairGuid] = elementPair.PairGuid;

				// Grouping values are written first, then AddMissingValues handles the selected
				// parameters.
				TableBuilder.AddBidGroupingValuesToRow(hostInfo, ref hostRow);
				TableBuilder.AddMissingValues(BidDataHolder.SelectedParameters, hostRow);


				hostRow["AGAElementHid"] = hostInfo;

				BidDataHolder.DT.Rows.Add(hostRow);

			}
			ElementInfoCS cuttingInfo = ElementPairUtils.GetPairsCuttingElementInfo(elementPair);
			if (cuttingInfo != null)//should not be null
			{
				DataRow cuttingRow = BidDataHolder.DT.NewRow();

				cuttingRow["COPseudoUID"] = Guid.NewGuid().ToString();
				cuttingRow[GlobalParametersOpenings.ColumnName_PairGuid] = elementPair.PairGuid;

				TableBuilder.AddBidGroupingValuesToRow(cuttingInfo, ref cuttingRow);
				TableBuilder.AddMissingValues(BidDataHolder.SelectedParameters, cuttingRow);


				// Opening data is filled only for openings or structural openings that are not
				// windows or doors, and it needs _coData to be set.
				if (!ElementPair.IsWindowDoor(cuttingInfo.Element))
				{
					if (CommonOpening.IsOpening(cuttingInfo.Element) || StructuralOpeningUtils.IsStructuralOpening(cuttingInfo.Element))
					{
						TableBuilderExtensions.FillGeneralOpeningsData(this._coData.DocManager.CurrentProjectDocument, cuttingRow, elementPair);
						TableBuilderExtensions.FillModifyOpeningData(_coData.DocManager.CurrentProjectDocument, cuttingRow, elementPair);

						// Runs after the two fill calls, so the values read from the opening
						// itself take precedence.
						TableBuilderExtensions.RefillModifyOpeningsDataByOpening(cuttingRow, elementPair);//refresh  Depth Cut Offset, Additional offsets, type offsets to real opening values
					}
				}

				cuttingRow["AGAElementHid"] = cuttingInfo;
				BidDataHolder.DT.Rows.Add(cuttingRow);
			}

		}

		/// <summary>
		/// Needs both a cutting row and a host row among pairRows; if either one is missing,
		/// nothing changes. The host keeps its element info but gets the updated pair, while the
		/// cutting row gets new element info built from the pair and its parameters re-read.
		/// </summary>
		private static void UpdatePairDataTableRows(ElementPair updatedPair, List<DataRow> pairRows)
		{
			DataRow cuttingRow = TableBuilderExtensions.GetInterferenceElementRow(pairRows, typeof(CuttingElement));
			DataRow hostRow = TableBuilderExtensions.GetInterferenceElementRow(pairRows, typeof(HostElement));

			if (cuttingRow != null && hostRow != null)
			{
				// For hosts just update additional data so that it becomes the same as cutting element pair
				ElementInfoCS elementInfo = BidDataUtils.GetElementInfoFromDataGridRow(hostRow, null, false);
				// Host and cutting rows then hold the same pair object, so anything reading
				// AdditionalData sees the update from either row.
				elementInfo.AdditionalData = updatedPair;
				hostRow["AGAElementHid"] = elementInfo;

				ElementInfoCS updatedCuttingElementinfo = new ElementInfoCS(updatedPair.oElement, true);
				updatedCuttingElementinfo.AdditionalData = updatedPair;
				updatedCuttingElementinfo.AdditionalElement = updatedPair.CuttingElement;

				TableBuilder.AddBidGroupingValuesToRow(updatedCuttingElementinfo, ref cuttingRow);
				// Re-reads only the default opening parameters into the cutting row.
				TableBuilder.RefillReadParametersForDataRow(cuttingRow, updatedCuttingElementinfo, GlobalParametersOpenings.DefaultInitialOpeningsParameters());

				// Add additional opening information from Row
				TableBuilderExtensions.RefillModifyOpeningsDataByOpening(cuttingRow, updatedPair);

				cuttingRow["AGAElementHid"] = updatedCuttingElementinfo;
			}

		}

	}
}
