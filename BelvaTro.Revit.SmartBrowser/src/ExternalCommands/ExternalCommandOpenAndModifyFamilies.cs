/*
 * Reruns a saved job. The user picks one from the saved jobs list, and its latest saved file and
 * the original library are opened and passed to the family utility that opens and modifies
 * families. Afterwards the job's run date is recorded and the job's XML is rewritten to hold only
 * families extracted as updated against the original library. The job's backup files are then
 * moved into a history folder. Without saved jobs the command stops with a message.
 */
using Ac;
using Ac.Mui;
using BraveNo.Revit.Extentions.Utilities;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using System;
using System.Windows.Forms;
using System.IO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Utilities.AppDomainUtils;
using System.Collections.Generic;
using System.Data;
using System.Xml.Serialization;
using System.Linq;
using BraveNo.Utilities;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Common;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.Revit.SmartBrowser.ParameterUtils;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
	public class ExternalCommandOpenAndModifyFamilies
	{
		public static Result AGAExecute(UIApplication uiApp, ref string message, ElementSet elements)
		{
			Dictionary<string, System.Data.DataTable> filesDictionary = new Dictionary<string, DataTable>();
			SavedJobsData savedJob = SavedJobsData.GetExistingSavedJobs();

			var savedJobDataTable = FormSelectItem.FormDataTableForSavedJobsForFormSelectItem(savedJob);

			if (savedJobDataTable != null && savedJobDataTable.Rows.Count > 0)
			{
				filesDictionary.Add(Localization.GetString("globalCaptionSavedJobs"), savedJobDataTable);
			}

			// Only saved jobs can be rerun, so the selector is never shown when that table is
			// missing or empty.
			if (savedJobDataTable == null || (savedJobDataTable != null && savedJobDataTable.Rows.Count == 0))
			{
				System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNoSavedJobs"), CurrentComponent.Component.DisplayName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
				return Result.Cancelled;
			}
			else
			{
				var dataTable = new System.Data.DataTable();
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_SavedJob, typeof(SavedJob));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_FullPath, typeof(string));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_JobFolder, typeof(string));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_OriginailFilePath, typeof(string));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_Select, typeof(bool));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_OriginalFileName, typeof(string));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_JobName, typeof(string));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_Date, typeof(string));
				dataTable.Columns.Add(SBGlobalConstants.ColumnName_ModificationRunDate, typeof(string));

				var formSelectItem = new FormSelectItem(
					filesDictionary,
					dataTable.DefaultView,
					Localization.GetString("FormSelectItem"),
					DataGridViewSelectionMode.FullRowSelect,
					new bool[] { false, false, false, false, true, true, true, true, true },
					new int[] {10, 10, 10, 10, 50, 160, 120, 120, 180},
					new string[] { SBGlobalConstants.ColumnName_SavedJob, SBGlobalConstants.ColumnName_FullPath, SBGlobalConstants.ColumnName_JobFolder, SBGlobalConstants.ColumnName_OriginailFilePath, " ", SBGlobalConstants.ColumnName_OriginalFileName, SBGlobalConstants.ColumnName_Name, SBGlobalConstants.ColumnName_Date, SBGlobalConstants.ColumnName_ModificationRunDate });

				dataTable.Dispose();

				// Hiding delete and disabling the category combo box keeps the user on the saved
				// jobs list.
				formSelectItem.ButtonDelete.Visible = false;
				formSelectItem.ComboBoxSelectItemCategory.Enabled = false;

				if (formSelectItem.ShowDialog() == DialogResult.OK)
				{
					string selectedFilePath = string.Empty;
					string selectedJobFolderPath = string.Empty;
					string selectedJobName = string.Empty;
					string selectedOriginalXMLPath = string.Empty;
					// Only the first row with a checked Select cell is used.
					var checkedRows = formSelectItem.dataGrid.GetDataGridViewRows().Select(item => new { item, val = (bool)item.Cells[SBGlobalConstants.ColumnName_Select].Value }).Where(a => a.val).Select(a => a.item);

					if (checkedRows != null)
					{
						foreach (var row in checkedRows)
						{
							try
							{
								selectedFilePath = row.Cells[SBGlobalConstants.ColumnName_FullPath].Value as string;
								selectedJobFolderPath = row.Cells[SBGlobalConstants.ColumnName_JobFolder].Value as string;
								selectedJobName = row.Cells[SBGlobalConstants.ColumnName_JobName].Value as string;
								selectedOriginalXMLPath = row.Cells[SBGlobalConstants.ColumnName_OriginailFilePath].Value as string;
								break;
							}
							catch { }
						}
					}

					if (!string.IsNullOrEmpty(selectedFilePath))
					{
						string OriginalXMLFileName = Path.GetFileNameWithoutExtension(selectedFilePath);

						string jobOriginalFile = Path.Combine(selectedJobFolderPath, selectedJobName + ".xml");

						if (!Directory.Exists(selectedJobFolderPath))
						{
							Directory.CreateDirectory(selectedJobFolderPath);
						}

						var families = new Families();
						var originalLibraryOpened = new Families();

						// If the job has no latest saved file, nothing is opened and the command
						// falls through to Cancelled.
						string savedJobLatestPath = SavedJobsData.GetLatestFileofSavedJob(selectedJobFolderPath, selectedJobName);

						if (InputOutputUtilities.FileExists(savedJobLatestPath))
						{
							families = FamiliesUtils.OpenFamiliesLibraryFromPath(savedJobLatestPath, true);

							if (families == null)
							{
								System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageFileIsEmpty"), savedJobLatestPath), CurrentComponent.Component.DisplayName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
								return Result.Cancelled;
							}

							// The original library is opened with false as the second argument,
							// unlike the saved file, and its result is passed on without a null
							// check.
							originalLibraryOpened = FamiliesUtils.OpenFamiliesLibraryFromPath(selectedOriginalXMLPath, false);

							FamilyUtility.OpenAndModifyFamilies(families, originalLibraryOpened, uiApp, savedJobLatestPath, selectedOriginalXMLPath);

							// Every saved job with this name and library path gets the latest
							// file's last write time as its run date; saving and the move to
							// history happen only when saved jobs exist.
							if (savedJob != null && savedJob.SavedJobs != null && savedJob.SavedJobs.Count > 0)
							{
								foreach (var item in savedJob.SavedJobs)
								{
									if (item.JobName.Equals(selectedJobName) && item.JobOriginalFilePath.Equals(selectedFilePath))
									{
										item.ModificationRunDate = InputOutputUtilities.GetLastWriteTime(savedJobLatestPath).ToString();
									}
								}

								SavedJobsData.SaveJobs(savedJob);
								MoveCurrentJobJobsToHistoryFolder(selectedJobFolderPath, selectedOriginalXMLPath, jobOriginalFile, families);
							}
						}
					}
				}
			}

			// The progress display is hidden on the paths that reach here, and Cancelled is
			// returned even after a completed run.
			ProgressUtilities.Hide();
			return Result.Cancelled;

		}


		/// <summary>
		/// Creates the history folder if needed, then overwrites the job's XML with the extracted
		/// updated families (an empty list when extraction gives null) and cleared descriptions,
		/// before moving the backups.
		/// </summary>
		private static void MoveCurrentJobJobsToHistoryFolder(string jobFolder, string originalFilePath, string jobOriginalFile, Families families)
		{
			string folderHistory = Path.Combine(jobFolder, SBGlobalConstants.Folder_History);

			if (!Directory.Exists(folderHistory))
			{
				Directory.CreateDirectory(folderHistory);
			}

			if (Directory.Exists(folderHistory))
			{
				var modifiedFamilies = FamiliesUtils.ExtractedUpdatedFamiliesFromOriginalLibrary(originalFilePath, families);
				if (modifiedFamilies == null)
				{
					modifiedFamilies = new List<oFamily>();
				}

				families.Family = modifiedFamilies;

				if (families.XmlInformation != null)
				{
					families.XmlInformation.ModificationDescription = "";
					families.XmlInformation.ShortDescription = "";
				}

				ApplicationData.SerializeXmlWithPath(families, jobOriginalFile);

				MoveJobsFilesToHistoryFolder(jobFolder, folderHistory);
			}

		}


		/// <summary>
		/// Each backup file is moved into history under its own file name, after deleting the
		/// same-named folder in the job folder. For example, job_1.xml removes folder job_1 and
		/// moves to History\job_1.xml. File.Move throws if that name already exists in history, and
		/// nothing here catches it.
		/// </summary>
		private static void MoveJobsFilesToHistoryFolder(string jobFolder, string folderHistory)
		{
			var backUpFiles = SavedJobsData.GetAllBackUpFiles(jobFolder);

			if (backUpFiles != null && backUpFiles.Count > 0)
			{
				foreach (var backUpFile in backUpFiles)
				{
					string outputPath = Path.Combine(folderHistory, Path.GetFileName(backUpFile));

					string backUpFolder = Path.Combine(jobFolder, Path.GetFileNameWithoutExtension(backUpFile));

					if (Directory.Exists(backUpFolder))
					{
						Directory.Delete(backUpFolder, true);
					}

					File.Move(backUpFile, outputPath);
				}
			}
		}
	}
}
