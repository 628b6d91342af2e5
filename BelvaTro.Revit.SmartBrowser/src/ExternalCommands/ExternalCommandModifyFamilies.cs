/*
 * Holds two family commands. One adds a type parameter for each ParameterType value to the open
 * family, inside a committed transaction. The other builds a selector from saved jobs and
 * configured XML library files and takes the first checked row. On first use it copies the library
 * into a job folder as the job's XML; otherwise it loads the job's latest saved file, with the
 * job's XML as fallback. The families, folder layout and job name are then handed to the
 * modify-families dialog through static and instance properties before it is shown.
 */
using System.IO;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Ac;
using Ac.Mui;
using BraveNo.Utilities.AppDomainUtils;
using System.Windows.Forms;
using System.Collections.Generic;
using BraveNo.Utilities;
using System;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using System.Data;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using Autodesk.Revit.DB.Electrical;
using System.Linq;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
using BelvaTro.SmartBrowser.Common;
using Autodesk.Revit.DB.Plumbing;
using BelvaTro.Revit.SmartBrowser.ExternalCommands;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{

	public class ExternalCommandModifyFamilies
	{
		/// <summary>
		/// Each enum value gets its own try, so a value that AddParameter rejects is skipped
		/// without stopping the loop; the transaction is committed whatever was skipped.
		/// </summary>
		internal static Result CreateAllParameterTypesInFamily(UIApplication uiApp, ref string message, ElementSet elements)
		{
			Document activeFamilyDocument = uiApp.ActiveUIDocument.Document;

			Transaction transaction = new Transaction(activeFamilyDocument);
			transaction.Start("Create all parameter types");

			FamilyManager activeFamilyManager = activeFamilyDocument.FamilyManager;
			foreach (var item in Enum.GetValues(typeof(ParameterType)))
			{
				try
				{
					var name = ((ParameterType)item).ToString();

					// When the name is taken the lower-case form is used, e.g. an existing Length
					// gives length; if that also exists the add throws and the value is skipped.
					if (activeFamilyManager.get_Parameter(name) != null)
					{
						name = name.ToLower();
					}

					// The final false makes each new parameter a type parameter rather than an
					// instance parameter.
					activeFamilyManager.AddParameter(name, BuiltInParameterGroup.INVALID, (ParameterType)item, false);
				}
				catch { }
			}

			transaction.Commit();

			return Result.Succeeded;
		}

		/// <summary>
		/// Returns Cancelled on every path, including after the modify dialog has been shown, and
		/// uses only the first checked row of the selector.
		/// </summary>
		public static Result ModifyFamilies(UIApplication uiApp, List<string> existingXmlLibrariesPaths)
		{
			Dictionary<string, System.Data.DataTable> filesDictionary = new Dictionary<string, DataTable>();
			// Saved jobs form the first entry of the selector's dictionary, added only when their
			// table has rows.
			SavedJobsData savedJob = SavedJobsData.GetExistingSavedJobs();

			var savedJobDataTable = FormSelectItem.FormDataTableForSavedJobsForFormSelectItem(savedJob);

			if (savedJobDataTable != null && savedJobDataTable.Rows.Count > 0)
			{
				filesDictionary.Add(Localization.GetString("globalCaptionSavedJobs"), savedJobDataTable);
			}

			// Second entry lists library XML files; once a row is checked, its cells are read back
			// by these column names.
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

			// With no paths passed in, paths come from the XML load configuration: missing files
			// are dropped and the rest are sorted newest first by last write time.
			if (CollectionUtils.IsNullOrEmptyIList(existingXmlLibrariesPaths))
			{
				existingXmlLibrariesPaths = new List<string>();
				DataLoadConfigurationFields dataLoadConfiguration = CommonFunctions.CommonFunctions.GetXMLConfiguration();

				if (dataLoadConfiguration != null && dataLoadConfiguration.Paths != null && dataLoadConfiguration.Paths.Count > 0)
				{
					dataLoadConfiguration.Paths.RemoveAll(x => !InputOutputUtilities.FileExists(x));
					dataLoadConfiguration.Paths = dataLoadConfiguration.Paths.OrderByDescending(x => InputOutputUtilities.GetLastWriteTime(x)).ToList();

					foreach (var item in dataLoadConfiguration.Paths)
					{
						if (InputOutputUtilities.FileExists(item))
						{
							existingXmlLibrariesPaths.Add(item);
						}
					}
				}
			}

			if (!CollectionUtils.IsNullOrEmptyIList(existingXmlLibrariesPaths))
			{
				foreach (var item in existingXmlLibrariesPaths)
				{
					if (InputOutputUtilities.FileExists(item))
					{
						// The job folder is the file name nested twice under the initial
						// directory, e.g. Doors.xml gives InitialDirectory\Doors\Doors.
						string jobFolder = Path.Combine(SBGlobalConstants.InitialDirectory, Path.GetFileNameWithoutExtension(item));
						jobFolder = Path.Combine(jobFolder, Path.GetFileNameWithoutExtension(item));
						string jobTimestamp = Functions.GetTimestampWithHoursAndMinutes(InputOutputUtilities.GetLastWriteTime(item), false);
						// Eight values for nine columns. SavedJob stays null, and FullPath and
						// OriginailFilePath both hold the library path. Select starts unchecked,
						// and ModificationRunDate is left at its default.
						dataTable.Rows.Add(new object[] { null, item, jobFolder, item, false, Path.GetFileName(item), Path.GetFileNameWithoutExtension(item), jobTimestamp });
					}
				}
			}

			// An empty library list adds no entry, so the selector may open with only saved jobs
			// or with nothing.
			if (dataTable.Rows.Count > 0)
			{
				filesDictionary.Add(Localization.GetString("globalCaptionReadFiles"), dataTable);
			}

			// This empty table only supplies the selector's initial view and is disposed as soon
			// as the form is built.
			var familyBrowserDataTable = new System.Data.DataTable();
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_SavedJob, typeof(SavedJob));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_FullPath, typeof(string));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_JobFolder, typeof(string));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_OriginailFilePath, typeof(string));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_Select, typeof(bool));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_OriginalFileName, typeof(string));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_JobName, typeof(string));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_Date, typeof(string));
			familyBrowserDataTable.Columns.Add(SBGlobalConstants.ColumnName_ModificationRunDate, typeof(string));

			// Visibility flags and widths are given per column in table order: the first four
			// columns are hidden and the Select column is 50 wide.
			var formSelectItem = new FormSelectItem(
				filesDictionary,
				familyBrowserDataTable.DefaultView,
				Localization.GetString("FormSelectItem"),
				DataGridViewSelectionMode.FullRowSelect,
				new bool[] { false, false, false, false, true, true, true, true, true },
				new int[] { 10, 10, 10, 10, 50, 160, 120, 120, 180 },
				new string[] { SBGlobalConstants.ColumnName_SavedJob, SBGlobalConstants.ColumnName_FullPath, SBGlobalConstants.ColumnName_JobFolder, SBGlobalConstants.ColumnName_OriginailFilePath, " ", SBGlobalConstants.ColumnName_OriginalFileName, SBGlobalConstants.ColumnName_Name, SBGlobalConstants.ColumnName_Date, SBGlobalConstants.ColumnName_ModificationRunDate });

			familyBrowserDataTable.Dispose();

			formSelectItem.SetFormLocationByMouse = false;
			formSelectItem.StartPosition = FormStartPosition.CenterScreen;
			formSelectItem.buttonCancel.Text = Localization.GetString("buttonClose");
			formSelectItem.ButtonShowHistory.Visible = true;

			if (formSelectItem.ShowDialog() == DialogResult.OK)
			{
				string selectedFilePath = string.Empty;
				string selectedJobFolderPath = string.Empty;
				string jobName = string.Empty;
				string selectedOriginalXMLPath = string.Empty;
				// Only rows whose Select cell is true count, and the loop below keeps the first of
				// them.
				var checkedRows = formSelectItem.dataGrid.GetDataGridViewRows().Select(item => new { item, val = (bool)item.Cells[SBGlobalConstants.ColumnName_Select].Value }).Where(a => a.val).Select(a => a.item);

				if (checkedRows != null)
				{
					foreach (var row in checkedRows)
					{
						try
						{
							selectedFilePath = row.Cells[SBGlobalConstants.ColumnName_FullPath].Value as string;
							selectedJobFolderPath = row.Cells[SBGlobalConstants.ColumnName_JobFolder].Value as string;
							jobName = row.Cells[SBGlobalConstants.ColumnName_JobName].Value as string;
							selectedOriginalXMLPath = row.Cells[SBGlobalConstants.ColumnName_OriginailFilePath].Value as string;
							break;
						}
						catch { }
					}
				}

				if (!string.IsNullOrEmpty(selectedFilePath))
				{
					string selectedJobName = Path.GetFileNameWithoutExtension(selectedFilePath);
					// True means the job is registered in saved jobs on first use; it turns false
					// when a saved job with the same name and library path exists, which avoids a
					// duplicate entry.
					bool doNotAddToLastJobs = true;

					if (savedJob != null && savedJob.SavedJobs != null && savedJob.SavedJobs.Count > 0)
					{
						var savedJobs = savedJob.SavedJobs.Where(s => s.JobName.Equals(selectedJobName) && s.JobOriginalFilePath.Equals(selectedFilePath));

						if (savedJobs != null && savedJobs.Count() > 0)
						{
							doNotAddToLastJobs = false;
						}
					}

					// The job's own copy of the library is <jobName>.xml in the job folder;
					// whether it exists decides between first use and reopening.
					string jobOriginalFile = Path.Combine(selectedJobFolderPath, jobName + ".xml");

					if (!Directory.Exists(selectedJobFolderPath))
					{
						Directory.CreateDirectory(selectedJobFolderPath);
					}

					var families = new Families();

					string originalXMLPath = string.Empty;

					if (!InputOutputUtilities.FileExists(jobOriginalFile))
					{
						// First use: the library is opened and rejected when empty or in an old
						// XML format. Otherwise it is serialized as the job's XML, which becomes
						// the path the dialog works from.
						families = FamiliesUtils.OpenFamiliesLibraryFromPath(selectedFilePath, true);

						if (families == null)
						{
							System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageFileIsEmpty"), selectedFilePath), CurrentComponent.Component.DisplayName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
							return Result.Cancelled;
						}

						if (families != null && CommonFunctions.CommonFunctions.CheckIfXmlIsOldVersion(families.XmlInformation))
						{
							System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageOldVersion"), selectedOriginalXMLPath, CurrentComponent.Component.DisplayName), CurrentComponent.Component.DisplayName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
							return Result.Cancelled;
						}

						ApplicationData.SerializeXmlWithPath(families, jobOriginalFile);
						originalXMLPath = jobOriginalFile;

						if (doNotAddToLastJobs)
						{
							SavedJobsData.SaveJobs(selectedJobName, jobOriginalFile, selectedFilePath);
						}
					}
					else
					{
						// Reopening: the latest saved file is deserialized, falling back to an
						// XDocument parse when that yields null; any exception moves on to the
						// job's XML, tried the same way.
						string latestFileofSavedJob = SavedJobsData.GetLatestFileofSavedJob(selectedJobFolderPath, jobName);

						try
						{
							// families is a fresh Families here, so GetType supplies the target
							// type for deserialization.
							families = (Families)ApplicationData.DeserializeXmlFromPath(families.GetType(), latestFileofSavedJob, false);
							if (families == null && InputOutputUtilities.FileExists(latestFileofSavedJob))
							{
								families = FamiliesRepositoryBySerializationAndParsing.ParseXMLByXDocumentAndLinque(latestFileofSavedJob);
							}
							originalXMLPath = latestFileofSavedJob;
						}
						catch (Exception)
						{
							families = null;
						}

						if (families == null)
						{
							try
							{
								families = new Families();
								families = (Families)ApplicationData.DeserializeXmlFromPath(families.GetType(), jobOriginalFile, false);
								if (families == null && InputOutputUtilities.FileExists(jobOriginalFile))
								{
									families = FamiliesRepositoryBySerializationAndParsing.ParseXMLByXDocumentAndLinque(jobOriginalFile);
								}
								originalXMLPath = jobOriginalFile;
							}
							catch (Exception ex2)
							{
								MessageBox.Show(ex2.Message, CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);
							}
						}

						// Both sources failing ends the command with the empty-file message.
						if (families == null)
						{
							System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageFileIsEmpty"), selectedFilePath), CurrentComponent.Component.DisplayName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
							return Result.Cancelled;
						}
					}

					// A library with no families shows a message instead of the dialog.
					if (families != null && families.Family != null && families.Family.Count > 0)
					{
						bool isRevitJob = false;
						string jobOriginalXmlFile = Path.GetFileNameWithoutExtension(originalXMLPath);
						string jobXmlFile = jobName + ".xml";
						string currentFolder = @Path.GetFileNameWithoutExtension(selectedOriginalXMLPath) + "\\" + jobName;
						FormModifyFamilies.TopFolder = currentFolder;
						FormModifyFamilies.JobName = jobName;
						string subFolder = currentFolder;

						// A file name that splits into exactly six parts on '-', e.g. a-b-c-d-e-f,
						// marks a Revit job. Its name is then added as a further sub folder and to
						// the title, and the dialog's XML controller selects it.
						string[] items = jobOriginalXmlFile.Split('-');

						if (items != null && items.Count() == 6)
						{
							subFolder = subFolder + "\\" + jobOriginalXmlFile;
							jobXmlFile = jobXmlFile + "/" + jobOriginalXmlFile;
							isRevitJob = true;
						}

						// The global multi-config and sort-filter folders point at the job's sub
						// folder before the dialog is created, and they stay set after the command
						// returns.
						SBGlobalConstants.Folder_CurrentMultiConfig = subFolder + "\\" + SBGlobalConstants.Folder_MultiConfig;
						SBGlobalConstants.Folder_CurrentSortFilter = subFolder + "\\" + SBGlobalConstants.Folder_SortFilter;

						FormModifyFamilies formModifyFamilies = new FormModifyFamilies(uiApp, jobOriginalXmlFile, families);

						formModifyFamilies.OriginalFilePath = selectedFilePath;
						formModifyFamilies.bidBrowser.OriginalFilePath = selectedFilePath;

						FormModifyFamilies.JobDirectory = selectedJobFolderPath;
						formModifyFamilies.Text = formModifyFamilies.Text + " - " + jobXmlFile;

						formModifyFamilies.XmlInformation = families.XmlInformation;

						// InitializeConfiguration runs after the file path, job directory and
						// XmlInformation are assigned, and SetSelected runs only after it.
						formModifyFamilies.InitializeConfiguration();

						if (isRevitJob && formModifyFamilies.XmlController != null)
						{
							formModifyFamilies.XmlController.SetSelected(jobOriginalXmlFile);
						}

						formModifyFamilies.ShowDialog();
					}
					else
					{
						MessageBox.Show(Localization.GetString("messageNoFamilyFile"), ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
					}

				}
			}
			return Result.Cancelled;
		}


		private static void FillDictionaryWithJobs(DataLoadConfigurationFields dataLoadConfiguration, Dictionary<string, DataTable> filesDictionary)
		{

		}
	}
}
