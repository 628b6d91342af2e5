using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.Revit.SmartBrowser.ModifyManager;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings.Obsolete;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Revit.Extentions.Common.Controls;
using Xunit;
using Forms = System.Windows.Forms;
using SBCore = BelvaTro.Revit.SmartBrowser.Core.Core;

namespace Tests.Browser
{
    /// <summary>
    /// The job editor on a library made by the read job and listed in the load configuration, opened
    /// through the modify command's chooser. SavedJobs.xml and the load configuration in the application
    /// data folder are put back as they were and the job's folder removed.
    /// </summary>
    [Collection("WinForms")]
    public class JobEditorTests : IDisposable
    {
        private readonly BrowserLibraryFixture _library = new BrowserLibraryFixture();
        private readonly Dictionary<string, byte[]> _settingsBefore = new Dictionary<string, byte[]>();
        private readonly string _settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk;C70;SmartBrowser", "V2020");
        private readonly string[] _gridFilesBefore;
        private readonly string _jobsFolder;
        private readonly HashSet<string> _shown = new HashSet<string>();

        public JobEditorTests()
        {
            new SBCore().Start(); // sets the application data folder up, as the ribbon's first command does
            foreach (string file in new[] { SBGlobalConstants.File_SavedJobs, SBGlobalConstants.File_XMLDataLoadConfigurationFile })
            {
                string path = Path.Combine(_settings, file);
                _settingsBefore[path] = File.Exists(path) ? File.ReadAllBytes(path) : null;
                File.Delete(path);
            }
            _gridFilesBefore = Directory.CreateDirectory(_settings).GetFiles("_s*.xml").Select(f => f.FullName).ToArray();
            _jobsFolder = Path.Combine(SBGlobalConstants.InitialDirectory, "Library");
            if (Directory.Exists(_jobsFolder)) Directory.Delete(_jobsFolder, true);
        }

        public void Dispose()
        {
            foreach (var file in _settingsBefore)
            {
                if (file.Value != null) File.WriteAllBytes(file.Key, file.Value);
                else File.Delete(file.Key);
            }
            if (Directory.Exists(_jobsFolder)) Directory.Delete(_jobsFolder, true);
            foreach (string gridFile in Directory.GetFiles(_settings, "_s*.xml").Except(_gridFilesBefore))
                File.Delete(gridFile); // the job grid's column and grouping files
            _library.Dispose();
        }

        /// <summary>
        /// Reads the library, lists it in the load configuration and opens it through the modify command
        /// (the first row of its chooser); the editor is handed to the action once shown, the dialogs it
        /// opens to answer.
        /// </summary>
        private void RunEditor(Action<FormModifyFamilies> edit, Func<Forms.Form, bool> answer, string gateWidthFormula = null)
        {
            _library.WriteFamily("Door.rfa", "OST_Doors", 300, 600);
            string gate = _library.WriteFamily("Gate.rfa", "OST_Doors", 900);
            if (gateWidthFormula != null)
            {
                XDocument family = XDocument.Load(gate);
                family.Root.Elements("familyParameter").Single(p => (string)p.Attribute("name") == "Width").SetAttributeValue("formula", gateWidthFormula);
                family.Save(gate);
            }
            _library.Run(ReaderMode.Read);
            FormBrowserOptions.Save(new DataLoadConfigurationFields { Paths = new List<string> { _library.LibraryFile } }, SBGlobalConstants.File_XMLDataLoadConfigurationFile);
            string project = Path.Combine(_library.Root, "Project.rvt");
            new XElement("model", new XAttribute("kind", "project"), new XAttribute("units", "METRIC")).Save(project);
            _library.DocH.UiApp.OpenAndActivateDocument(project);

            bool busy = false, edited = false;
            Exception failure = null;
            var timer = new Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Forms.Form dialog = Forms.Application.OpenForms.Cast<Forms.Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (dialog != null) _shown.UnionWith(BrowserLibraryFixture.Texts(dialog));
                try
                {
                    if (dialog != null && answer(dialog)) return;
                }
                catch (Exception ex)
                {
                    failure = ex;
                    dialog.Close();
                    return;
                }
                if (busy) return;
                busy = true;
                try
                {
                    if (dialog is FormSelectItem chooser)
                    {
                        chooser.dataGrid.Rows[0].Cells[SBGlobalConstants.ColumnName_Select].Value = true;
                        chooser.buttonOK.PerformClick();
                    }
                    else if (dialog is FormModifyFamilies editor && !edited)
                    {
                        // Run from the message loop, not in the tick, so the timer answers the
                        // dialogs the edits open.
                        edited = true;
                        editor.BeginInvoke((Action)(() =>
                        {
                            try { edit(editor); }
                            catch (Exception ex) { failure = ex; }
                            editor.Close();
                        }));
                    }
                }
                finally { busy = false; }
            };
            timer.Start();
            new SBCore { uiApp = _library.DocH.UiApp, action = "CommandModifyFamilies" }.Start();
            timer.Dispose();
            if (failure != null) throw failure;
            Assert.True(edited);
        }

        private static Forms.DataGridViewRow Row(SB_BidBrowser2 grid, string family, string type) =>
            grid.dataGridView.Rows.Cast<Forms.DataGridViewRow>().Single(r =>
                (string)r.Cells[SBGlobalConstants.ColumnName_FamilyName].Value == family && (string)r.Cells[SBGlobalConstants.ColumnName_TypeName].Value == type);

        private static void Menu(SB_BidBrowser2 grid, Forms.DataGridViewCell cell, string item)
        {
            grid.dataGridView.ClearSelection();
            cell.Selected = true;
            grid.cmGrid.Items[item].PerformClick();
        }

        [Fact]
        public void ChosenLibraryBecomesAJobWhoseGridEditsAreSavedAsABackupAndAppliedToTheFamilies()
        {
            RunEditor(editor =>
            {
                SB_BidBrowser2 grid = editor.bidBrowser;
                grid.buttonConfigureGrouping.PerformClick();
                Assert.Equal(new[] { "Door", "Gate" }, grid.treeView.Nodes[0].Nodes.Cast<Forms.TreeNode>().Select(n => n.Text));
                Forms.DataGridViewCell width = Row(grid, "Door", "300 mm").Cells["Width"];
                grid.dataGridView.ClearSelection();
                width.Selected = true;
                width.Value = "450";
                Menu(grid, Row(grid, "Gate", "900 mm").Cells["Width"], "menuItemAddFormula");
                Menu(grid, Row(grid, "Gate", "900 mm").Cells[SBGlobalConstants.ColumnName_TypeName], "menuItemRenameTypeName");
                Menu(grid, Row(grid, "Door", "600 mm").Cells[SBGlobalConstants.ColumnName_TypeName], "menuItemDeleteType");
                editor.XmlController.SaveAs();
            }, dialog =>
            {
                if (dialog is FormConfgirueFilterModify2 grouping)
                {
                    grouping.checkedListBoxFields.SetItemChecked(grouping.checkedListBoxFields.Items.IndexOf(SBGlobalConstants.ColumnName_FamilyName), true);
                    grouping.buttonOK.PerformClick();
                    return true;
                }
                if (dialog is FormGetValue rename) { rename.TexBoxValue.Text = "Wide gate"; rename.AcceptButton.PerformClick(); return true; }
                if (dialog is FormFormulaManager formula)
                {
                    formula.Controls.OfType<Forms.TextBox>().Single().Text = "1000 / 2";
                    formula.AcceptButton.PerformClick();
                    return true;
                }
                return false;
            });

            SavedJob job = SavedJobsData.GetExistingSavedJobs().SavedJobs.Single();
            Assert.Equal("Library", job.JobName);
            Assert.Equal(_library.LibraryFile, job.OriginalFilePath);
            string backup = SavedJobsData.GetAllBackUpFiles(Path.GetDirectoryName(job.JobOriginalFilePath)).Single();
            Families saved = FamiliesUtils.OpenFamiliesLibraryFromPath(backup, false);
            oFamily door = saved.Family.Single(f => f.FamilyName == "Door");
            ParameterData width450 = door.Types.Single(t => t.Name == "300 mm").Parameters.Single(p => p.ParameterName == "Width");
            Assert.Equal("450", width450.ParameterValue);
            Assert.True(width450.parameterState.changedValue);
            Assert.Equal(ActionStatus.Delete, door.Types.Single(t => t.Name == "600 mm").TypeStatus.action);
            oType gate = saved.Family.Single(f => f.FamilyName == "Gate").Types.Single();
            Assert.Equal("Wide gate", gate.Name);
            Assert.Equal("1000 / 2", gate.Parameters.Single(p => p.ParameterName == "Width").Formula);
            foreach (string note in new[] { "Values changed: Door:300 mm - Width", "Formula added: ", "Types renamed:", "Types deleted:" })
                Assert.Contains(note, saved.XmlInformation.ModificationDescription);

            // The saved job applied to the family files, as the open-and-modify command lists it.
            var timer = new Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                FormSelectItem form = Forms.Application.OpenForms.OfType<FormSelectItem>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                timer.Stop();
                _shown.UnionWith(BrowserLibraryFixture.Texts(form));
                form.dataGrid.Rows[0].Cells[SBGlobalConstants.ColumnName_Select].Value = true;
                form.buttonOK.PerformClick();
            };
            timer.Start();
            new SBCore { uiApp = _library.DocH.UiApp, action = "CommandOpenAndModifyFamilies" }.Start();
            timer.Dispose();
            Families read = _library.Load();
            Assert.Equal(new[] { "300 mm" }, read.Family.Single(f => f.FamilyName == "Door").Types.Select(t => t.Name));
            Assert.Equal("450", read.Family.Single(f => f.FamilyName == "Door").Types[0].Parameters.Single(p => p.ParameterName == "Width").ParameterValue);
            Assert.Equal(new[] { "Wide gate" }, read.Family.Single(f => f.FamilyName == "Gate").Types.Select(t => t.Name));
            Assert.Contains("formula=\"1000 / 2\"", File.ReadAllText(Path.Combine(_library.Families, "Gate.rfa")));
            // The chooser, the editor, its grid, menus and dialogs, and the job list show texts, no bare keys.
            Assert.Contains("Select a Job or Library", _shown);
            Assert.DoesNotContain(_shown, BrowserLibraryFixture.IsBareKey);
        }

        [Fact]
        public void SelectedCellsEditedTogetherAreLoggedAsOneChange()
        {
            RunEditor(editor =>
            {
                SB_BidBrowser2 grid = editor.bidBrowser;
                Forms.DataGridViewCell narrow = Row(grid, "Door", "300 mm").Cells["Width"], wide = Row(grid, "Door", "600 mm").Cells["Width"];
                grid.dataGridView.ClearSelection();
                narrow.Selected = wide.Selected = true;
                narrow.Value = ""; // cleared: stored and shown as 0
                wide.Value = "650";
                Assert.Contains("Door:300 mm - Width: 300 -> , Door:600 mm - Width: 600 -> 650", editor.XmlController.XmlInformation.ModificationDescription);
            }, dialog => false);
        }

        [Fact]
        public void TypesOfOtherFamiliesAreMarkedDeletedWhenTheUserGoesOnPastAFamilyWithEveryTypeSelected()
        {
            RunEditor(editor =>
            {
                SB_BidBrowser2 grid = editor.bidBrowser;
                grid.dataGridView.ClearSelection();
                Row(grid, "Door", "600 mm").Cells[SBGlobalConstants.ColumnName_TypeName].Selected = true;
                Row(grid, "Gate", "900 mm").Cells[SBGlobalConstants.ColumnName_TypeName].Selected = true;
                grid.cmGrid.Items["menuItemDeleteType"].PerformClick();
                Assert.Equal(ActionStatus.Delete, grid.UserFamilies.Family.Single(f => f.FamilyName == "Door").Types.Single(t => t.Name == "600 mm").TypeStatus?.action);
                Assert.Null(grid.UserFamilies.Family.Single(f => f.FamilyName == "Gate").Types.Single().TypeStatus);
            }, dialog =>
            {
                if (dialog.GetType().Name != "MessageBoxForm") return false;
                dialog.DialogResult = Forms.DialogResult.Yes; // go on with the other families
                return true;
            });
        }

        [Fact]
        public void EditsOfFormulaDrivenParametersAndValuesThatAreNoLengthAreRefused()
        {
            RunEditor(editor =>
            {
                SB_BidBrowser2 grid = editor.bidBrowser;
                Forms.DataGridViewCell locked = Row(grid, "Gate", "900 mm").Cells["Width"];
                Assert.True(locked.ReadOnly);
                grid.dataGridView.CurrentCell = locked;
                Assert.False(grid.dataGridView.BeginEdit(false), "locked");

                Forms.DataGridViewCell width = Row(grid, "Door", "300 mm").Cells["Width"];
                grid.dataGridView.CurrentCell = width;
                Assert.True(grid.dataGridView.BeginEdit(false));
                grid.dataGridView.EditingControl.Text = "wide";
                Assert.False(grid.dataGridView.EndEdit(), "validated");
                grid.dataGridView.CancelEdit();
                Assert.Equal("300", grid.UserFamilies.Family.Single(f => f.FamilyName == "Door").Types[0].Parameters.Single(p => p.ParameterName == "Width").ParameterValue);
            }, dialog => false, "1000 / 2");
        }
    }
}
