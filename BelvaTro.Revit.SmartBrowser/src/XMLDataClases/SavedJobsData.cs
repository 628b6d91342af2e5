using System.Collections.Generic;
using System.IO;
using System.Linq;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.XMLDataClases
{
    /// <summary>
    /// The modification jobs, kept in SavedJobs.xml in the application data folder. A job folder
    /// holds the job's own copy (&lt;job&gt;.xml), its timestamped backups (with a folder of the
    /// same name each) and the History folder.
    /// </summary>
    public class SavedJobsData
    {
        public List<SavedJob> SavedJobs { get; set; } = new List<SavedJob>();

        /// <summary>
        /// The saved list, or an empty one.
        /// </summary>
        public static SavedJobsData GetExistingSavedJobs()
        {
            SavedJobsData data = null;
            try
            {
                data = ApplicationData.DeserializeXml(typeof(SavedJobsData), SBGlobalConstants.File_SavedJobs, true) as SavedJobsData;
            }
            catch
            {
            }
            if (data == null)
            {
                data = new SavedJobsData();
            }
            if (data.SavedJobs == null)
            {
                data.SavedJobs = new List<SavedJob>();
            }
            return data;
        }

        public static void SaveJobs(SavedJobsData savedJobs)
        {
            ApplicationData.SerializeXml(savedJobs, SBGlobalConstants.File_SavedJobs);
        }

        /// <summary>
        /// Adds the job to the saved list.
        /// </summary>
        public static void SaveJobs(string jobName, string jobOriginalFilePath, string originalFilePath)
        {
            SavedJobsData savedJobs = GetExistingSavedJobs();
            savedJobs.SavedJobs.Add(new SavedJob(jobName, jobOriginalFilePath, originalFilePath));
            SaveJobs(savedJobs);
        }

        /// <summary>
        /// The job's backups: the XML files of the job folder other than its own copy and the
        /// grid settings files.
        /// </summary>
        public static List<string> GetAllBackUpFiles(string jobFolder)
        {
            if (string.IsNullOrEmpty(jobFolder) || !Directory.Exists(jobFolder))
            {
                return new List<string>();
            }
            string jobName = Path.GetFileName(jobFolder.TrimEnd('\\', '/'));
            return Directory.GetFiles(jobFolder, "*.xml")
                .Where(f => !Path.GetFileNameWithoutExtension(f).Equals(jobName)
                    && !Path.GetFileName(f).StartsWith(SBGlobalConstants.Prefix__sp)
                    && !Path.GetFileName(f).StartsWith(SBGlobalConstants.Prefix__sg)
                    && !Path.GetFileName(f).StartsWith(SBGlobalConstants.Prefix__sfs))
                .OrderBy(f => InputOutputUtilities.GetLastWriteTime(f))
                .ToList();
        }

        /// <summary>
        /// The newest backup of the job, or empty when the job was never saved.
        /// </summary>
        public static string GetLatestFileofSavedJob(string jobFolder, string jobName)
        {
            return GetAllBackUpFiles(jobFolder).LastOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Deletes a backup and the folder of the same name beside it.
        /// </summary>
        public static void DeleteAllByFileName(string path)
        {
            string folder = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            InputOutputUtilities.DeleteFile(path);
        }

        /// <summary>
        /// Deletes the job's own copy and its backups.
        /// </summary>
        public static void DeleteAllTopFilesofSavedJob(string jobFolder, string jobName)
        {
            foreach (string backUp in GetAllBackUpFiles(jobFolder))
            {
                DeleteAllByFileName(backUp);
            }
            InputOutputUtilities.DeleteFile(Path.Combine(jobFolder, jobName + ".xml"));
        }
    }

    /// <summary>
    /// A modification job: its own copy of the library and the library it was made from.
    /// </summary>
    public class SavedJob
    {
        public SavedJob()
        {
        }

        public SavedJob(string jobName, string jobOriginalFilePath, string originalFilePath)
        {
            JobName = jobName;
            JobOriginalFilePath = jobOriginalFilePath;
            OriginalFilePath = originalFilePath;
            OriginalFileName = Path.GetFileNameWithoutExtension(originalFilePath);
        }

        public string JobName { get; set; }
        public string JobOriginalFilePath { get; set; }
        public string OriginalFilePath { get; set; }
        public string OriginalFileName { get; set; }
        public string ModificationRunDate { get; set; }

        /// <summary>
        /// Opens the job's History folder.
        /// </summary>
        public void ShowHistory()
        {
            string history = Path.Combine(Path.GetDirectoryName(JobOriginalFilePath), SBGlobalConstants.Folder_History);
            if (Directory.Exists(history))
            {
                System.Diagnostics.Process.Start(history);
            }
        }
    }
}
