using System;
using System.IO;
using System.Linq;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.AppDomainUtils;
using Xunit;
using Forms = System.Windows.Forms;
using SBCore = BelvaTro.Revit.SmartBrowser.Core.Core;

namespace Tests.Browser
{
    /// <summary>
    /// Modification jobs on a library made by the read job: a saved job applied to the family
    /// files through the command. SavedJobs.xml in the application data folder is put back as
    /// it was.
    /// </summary>
    [Collection("WinForms")]
    public class ModificationJobTests : IDisposable
    {
        private readonly BrowserLibraryFixture _library = new BrowserLibraryFixture();
        private readonly string _savedJobs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk;C70;SmartBrowser", "V2020", "SavedJobs.xml");
        private readonly byte[] _savedJobsBefore;

        public ModificationJobTests()
        {
            if (File.Exists(_savedJobs)) _savedJobsBefore = File.ReadAllBytes(_savedJobs);
        }

        public void Dispose()
        {
            if (_savedJobsBefore != null) File.WriteAllBytes(_savedJobs, _savedJobsBefore);
            else if (File.Exists(_savedJobs)) File.Delete(_savedJobs);
            _library.Dispose();
        }

        /// <summary>
        /// A job folder with its own copy of the library and one saved backup in which the
        /// first type's Width is changed and the second type deleted; registered as a saved job.
        /// </summary>
        private string MakeJob(string jobName)
        {
            string jobFolder = Path.Combine(_library.Root, "Jobs", jobName);
            Directory.CreateDirectory(jobFolder);
            string jobFile = Path.Combine(jobFolder, jobName + ".xml");
            File.Copy(_library.LibraryFile, jobFile);
            Families edited = FamiliesUtils.OpenFamiliesLibraryFromPath(jobFile, false);
            oFamily door = edited.Family.Single(f => f.FamilyName == "Door");
            door.Types[0].Parameters.Single(p => p.ParameterName == "Width").ParameterValue = "450";
            door.Types[1].TypeStatus = new FamilyAndTypeInfo { action = ActionStatus.Delete };
            ApplicationData.SerializeXmlWithPath(edited, Path.Combine(jobFolder, "2026-01-01_10-00.xml"));
            File.Delete(_savedJobs);
            SavedJobsData.SaveJobs(jobName, jobFile, _library.LibraryFile);
            return jobFolder;
        }

        [Fact]
        public void AppliedJobChangesTheFamilyFilesAndTheLibraryReadsThemBack()
        {
            string door = _library.WriteFamily(@"Doors\Door.rfa", "OST_Doors", 300, 600);
            _library.WriteFamily(@"Doors\Gate.rfa", "OST_Doors", 900);
            _library.Run(ReaderMode.Read);
            new SBCore().Start(); // sets the application data folder up, as the ribbon's first command does
            string jobFolder = MakeJob("Widen");

            Forms.Timer timer = new Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                FormSelectItem form = Forms.Application.OpenForms.OfType<FormSelectItem>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                form.dataGrid.Rows[0].Cells["Select"].Value = true;
                form.buttonOK.PerformClick();
            };
            timer.Start();
            var core = new SBCore { uiApp = _library.DocH.UiApp, action = "CommandOpenAndModifyFamilies" };
            core.Start();
            timer.Dispose();

            oFamily read = _library.Load().Family.Single(f => f.FamilyName == "Door");
            Assert.Equal(new[] { "300 mm" }, read.Types.Select(t => t.Name));
            Assert.Equal("450", read.Types[0].Parameters.Single(p => p.ParameterName == "Width").ParameterValue);
            Assert.Equal(900, int.Parse(_library.Load().Family.Single(f => f.FamilyName == "Gate").Types[0].Parameters.Single(p => p.ParameterName == "Width").ParameterValue));
            Assert.Contains("450", File.ReadAllText(door));
            Assert.False(string.IsNullOrEmpty(SavedJobsData.GetExistingSavedJobs().SavedJobs.Single().ModificationRunDate));
            Assert.True(File.Exists(Path.Combine(jobFolder, "History", "2026-01-01_10-00.xml")));
            Assert.Empty(SavedJobsData.GetAllBackUpFiles(jobFolder));
        }
    }
}
