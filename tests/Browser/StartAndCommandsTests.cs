using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser;
using BelvaTro.Revit.SmartBrowser.Applications;
using BelvaTro.Revit.SmartBrowser.Commands;
using BelvaTro.Revit.SmartBrowser.Forms;
using BelvaTro.Revit.SmartBrowser.Menu;
using BelvaTro.Revit.SmartBrowser.SharedParameterCreationManager;
using BelvaTro.Revit.SmartBrowser.SubCategoryManager;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BraveNo.Revit.Extentions.AppVerCheckUtils;
using Xunit;
using Forms = System.Windows.Forms;
using SBCore = BelvaTro.Revit.SmartBrowser.Core.Core;

namespace Tests.Browser
{
    /// <summary>
    /// 011 from its start: the ribbon of each edition and the family commands run through Core on
    /// stand-in documents, their dialogs answered here. The settings files the commands write
    /// under the application data folder are put back as they were. WinForms dialogs run one
    /// test at a time.
    /// </summary>
    [Collection("WinForms")]
    public class StartAndCommandsTests : IDisposable
    {
        private static readonly string[] SettingsFiles = { "PurgeSettings.xml", "XMLDataLoadConfiguration.xml", "XMLCompanyDataLoadConfiguration.xml", "GeneralConfigurationFile.xml", "BrowserLibrariesConfiguration.xml", "SubCategoriesConfiguration.xml" };
        private readonly string _settingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Autodesk;C70;SmartBrowser", "V2020");
        private readonly Dictionary<string, byte[]> _savedSettings = new Dictionary<string, byte[]>();
        private readonly string _temp = Path.Combine(Path.GetTempPath(), "BrowserStart_" + Guid.NewGuid().ToString("N"));
        // Core sets the data folder for the whole app domain; the other tests get theirs back.
        private static readonly string[] DomainKeys = { "ApplicationData_ProductC22", "ApplicationData_SubProductC22" };
        private readonly object[] _domainValues = DomainKeys.Select(k => AppDomain.CurrentDomain.GetData(k)).ToArray();

        public StartAndCommandsTests()
        {
            Directory.CreateDirectory(_temp);
            foreach (string name in SettingsFiles)
            {
                string path = Path.Combine(_settingsFolder, name);
                if (File.Exists(path)) _savedSettings[name] = File.ReadAllBytes(path);
            }
        }

        public void Dispose()
        {
            foreach (string name in SettingsFiles)
            {
                string path = Path.Combine(_settingsFolder, name);
                if (_savedSettings.TryGetValue(name, out byte[] saved)) File.WriteAllBytes(path, saved);
                else if (File.Exists(path)) File.Delete(path);
            }
            Directory.Delete(_temp, true);
            for (int i = 0; i < DomainKeys.Length; i++) AppDomain.CurrentDomain.SetData(DomainKeys[i], _domainValues[i]);
        }

        private static string Example => Path.Combine(Path.GetDirectoryName(typeof(SBCore).Assembly.Location), "Example", "Chair.rfa");

        private UIApplication Open(string path)
        {
            var uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            uiApp.OpenAndActivateDocument(path);
            return uiApp;
        }

        private string CopyExample(string name)
        {
            string path = Path.Combine(_temp, name);
            File.Copy(Example, path);
            return path;
        }

        private string WriteProject()
        {
            string path = Path.Combine(_temp, "Project.rvt");
            new XElement("model", new XAttribute("kind", "project"), new XAttribute("units", "METRIC")).Save(path);
            return path;
        }

        private static Result Run(UIApplication uiApp, string action)
        {
            var core = new SBCore { uiApp = uiApp, action = action };
            core.Start();
            return core.Result;
        }

        /// <summary>
        /// Sets the edition switches back to their first values and names the edition in the
        /// loaded package, as a package file with that InstallationType would.
        /// </summary>
        private static void SetEdition(string installationType)
        {
            StartUp.ProSB = true; StartUp.Free = false; StartUp.Simple = false; StartUp.Power = false;
            StartUp.HideUserTab = false; StartUp.HideCompanyTab = false; StartUp.IncludeFamilyReload = true;
            StartUp.IncludeCreateSharedParameters = false; StartUp.HideTabs = false; StartUp.HideOpenFolderButtonInBrowserForm = false;
            CurrentPackage.Package.Parameters.Find(p => p.Key == "InstallationType").Value = installationType;
        }

        private static List<string> RibbonCommands(UIControlledApplication application, string tab)
        {
            var names = new List<string>();
            foreach (RibbonPanel panel in tab == null ? application.GetRibbonPanels() : application.GetRibbonPanels(tab))
            {
                foreach (RibbonItem item in panel.GetItems())
                {
                    if (item is PulldownButton pulldown) names.AddRange(pulldown.GetItems().Select(b => b.ClassName.Split('.').Last()));
                    else if (item is PushButton button) names.Add(button.ClassName.Split('.').Last());
                }
            }
            return names;
        }

        [Fact]
        public void Each_edition_gets_its_menu()
        {
            string packageEdition = CurrentPackage.Package.Parameters.GetValue("InstallationType");
            string address = VersionCheck.WebServiceAddress;
            VersionCheck.WebServiceAddress = "http://127.0.0.1:1/";
            try
            {
                var menus = new Dictionary<string, List<string>>();
                foreach (string edition in new[] { "FreeSmart", "ProSimple", "Power" })
                {
                    SetEdition(edition);
                    var application = new UIControlledApplication(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));
                    Assert.Equal(Result.Succeeded, new StartUp().OnStartup(application));
                    menus[edition] = RibbonCommands(application, edition == "FreeSmart" ? null : "TOOLS 4 BIM");
                }

                string[] browsers = { "CommandFamilyBrowser", "CommandInternalFamilyBrowser", "CommandProjectFamilyBrowser" };
                Assert.Equal(browsers.Concat(new[] { "CommandBrowserOptions", "CommandExportImageForSell", "EHelpWeb", "CommandGeneralConfiguration" }), menus["FreeSmart"]);
                Assert.Equal(browsers.Concat(new[] { "CommandUpdateFamiliesFromLibrary", "CommandBrowserOptions", "CommandSubCategoriesDataLoadConfiguration",
                    "CommandExportImageForSell", "EHelpWeb", "CommandGeneralConfiguration" }), menus["ProSimple"]);
                Assert.Equal(browsers.Concat(new[] { "CommandUpdateFamiliesFromLibrary", "CommandBrowserOptions", "CommandSubCategoriesDataLoadConfiguration",
                    "CommandModifyFamilies", "CommandOpenAndModifyFamilies", "CommandCreateSharedParameters", "CommandTransferUnits",
                    "CommandUpgradeFamilies", "CommandUpgradeProjects", "EHelpWeb", "CommandGeneralConfiguration" }), menus["Power"]);

                // With no help address set, the Power edition, started last, gets its own help page.
                var helpAddress = CurrentComponent.Component.Parameters.Find(p => p.Key == "EHelpUrl");
                CurrentComponent.Component.Parameters.Remove(helpAddress);
                try { Assert.EndsWith("/smart-browser-power/e-help", EHelpWeb.GetHelpURL()); }
                finally { CurrentComponent.Component.Parameters.Add(helpAddress); }
            }
            finally
            {
                SetEdition(packageEdition);
                StartUp.ManageInitialSwitches();
                VersionCheck.WebServiceAddress = address;
                CreateMenu.InitializedFromRevitStartUp = false;
            }
        }

        [Fact]
        public void Help_and_update_open_their_addresses()
        {
            string folder = Path.Combine(_temp, "service");
            Directory.CreateDirectory(Path.Combine(folder, "public", "apps"));
            File.WriteAllText(Path.Combine(folder, "public", "apps", "SmartBrowser.json"), "{\"Version\":\"2021.2.0\",\"InstallerUrl\":\"http://downloads.example/smart-browser\"}");
            string address = VersionCheck.WebServiceAddress;
            using (var service = new WebService.WebServiceStandIn(folder, Dock.CatalogueTests.FreePort()))
            {
                service.Start();
                VersionCheck.WebServiceAddress = service.BaseAddress;
                try
                {
                    var application = new UIControlledApplication(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));
                    CreateMenu.InitializedFromRevitStartUp = true;
                    CreateMenu.Create(application);
                    Assert.Contains("commandUpdate", RibbonCommands(application, StartUp.Free ? null : "TOOLS 4 BIM"));

                    var uiApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
                    Assert.Equal(Result.Succeeded, new commandUpdate().Start(uiApp));
                    Assert.Equal("http://downloads.example/smart-browser", Ac.Gui.Controls.HttpLinkLauncher.LastOpenedLink);
                    Assert.Equal(Result.Succeeded, new EHelpWeb().Start(uiApp));
                    Assert.Equal(CurrentComponent.Component.Parameters.GetValue("EHelpUrl"), Ac.Gui.Controls.HttpLinkLauncher.LastOpenedLink);
                }
                finally
                {
                    VersionCheck.WebServiceAddress = address;
                    CreateMenu.InitializedFromRevitStartUp = false;
                }
            }
        }

        [Fact]
        public void Purge_deletes_unused_materials_and_patterns_and_keeps_used_ones()
        {
            // The seat also takes a line pattern as its cut line pattern.
            string path = CopyExample("Chair.rfa");
            XDocument chair = XDocument.Load(path);
            chair.Root.Add(new XElement("element", new XAttribute("class", "LinePatternElement"), new XAttribute("id", 1031), new XAttribute("name", "Dash")));
            chair.Root.Elements("element").Single(e => (string)e.Attribute("name") == "Seat").Add(new XElement("parameter", new XAttribute("name", "Cut Line Pattern"),
                new XAttribute("storage", "ElementId"), new XAttribute("builtIn", "-1002101"), new XAttribute("value", 1031)));
            chair.Save(path);
            UIApplication uiApp = Open(path);
            using (var answers = new DialogAnswers(f => Answer<CleanSettingsForm>(f, form =>
            {
                form.checkBoxMaterials.Checked = form.checkBoxFillPatterns.Checked = form.checkBoxLinePatterns.Checked = true;
                form.checkBoxSubCategories.Checked = false;
                form.checkBoxDeleteUnusedItems.Checked = true;
                form.buttonOK.PerformClick();
            })))
            {
                Assert.Equal(Result.Succeeded, new CommandPurgeFamily().Start(uiApp));
                answers.AssertAllAnswered();
            }

            Document doc = uiApp.ActiveUIDocument.Document;
            Assert.Equal(new[] { "Oak" }, new FilteredElementCollector(doc).OfClass(typeof(Material)).Select(e => e.Name));
            Assert.Equal(new[] { "Wood grain" }, new FilteredElementCollector(doc).OfClass(typeof(FillPatternElement)).Select(e => e.Name));
            Assert.Equal(new[] { "Dash" }, new FilteredElementCollector(doc).OfClass(typeof(LinePatternElement)).Select(e => e.Name));
        }

        [Fact]
        public void A_subcategory_is_made_in_a_family_and_refused_in_a_project()
        {
            UIApplication family = Open(CopyExample("Chair.rfa"));
            using (var answers = new DialogAnswers(f => Answer<SubCategoryDataForm>(f, form =>
            {
                form.textBoxName.Text = "Seat Frame";
                form.buttonAdd.PerformClick();
                form.buttonOK.PerformClick();
            })))
            {
                Assert.Equal(Result.Succeeded, Run(family, "CreateSubCategory"));
                answers.AssertAllAnswered();
            }
            Category genericModels = family.ActiveUIDocument.Document.OwnerFamily.FamilyCategory;
            Assert.True(genericModels.SubCategories.Contains("Seat Frame"));

            UIApplication project = Open(WriteProject());
            using (var answers = new DialogAnswers(f => AnswerMessageBox(f, Forms.DialogResult.OK)))
            {
                Assert.Equal(Result.Cancelled, Run(project, "CreateSubCategory"));
                answers.AssertAllAnswered();
            }
            Assert.False(project.ActiveUIDocument.Document.Settings.Categories.get_Item(BuiltInCategory.OST_GenericModel).SubCategories.Contains("Seat Frame"));
        }

        [Fact]
        public void The_subcategories_of_the_configured_data_for_the_familys_category_are_offered_and_made()
        {
            string data = Path.Combine(_temp, "Subcategories.txt");
            File.WriteAllLines(data, new[] { "CategoryName\tSubCategoryName", "Generic Models\tLegs", "Doors\tPanel", "Generic Models\tCushion" });
            UIApplication family = Open(CopyExample("Chair.rfa"));
            using (var answers = new DialogAnswers(
                f => Answer<LoadSettingsForm>(f, form =>
                {
                    form.textBoxSubCategoriesFile.Text = data;
                    form.buttonOK.PerformClick();
                }),
                f => Answer<SubCategoryDataForm>(f, form =>
                {
                    Assert.Equal(new[] { "Legs", "Cushion" }, form.listBoxData.Items.Cast<string>());
                    form.listBoxData.SelectedItem = "Cushion";
                    form.buttonAdd.PerformClick();
                    Assert.Equal(new[] { "Legs" }, form.listBoxData.Items.Cast<string>());
                    form.buttonOK.PerformClick();
                })))
            {
                Assert.Equal(Result.Succeeded, Run(family, "CommandSubCategoriesDataLoadConfiguration"));
                Assert.Equal(Result.Succeeded, Run(family, "CreateSubCategory"));
                answers.AssertAllAnswered();
            }
            Assert.Equal(new[] { "Cushion" }, family.ActiveUIDocument.Document.OwnerFamily.FamilyCategory.SubCategories.Cast<Category>().Select(c => c.Name));
        }

        private string WriteSharedParameterFile()
        {
            string path = Path.Combine(_temp, "Shared.txt");
            File.WriteAllLines(path, new[]
            {
                "*META\tVERSION\tMINVERSION", "META\t2\t1",
                "*GROUP\tID\tNAME", "GROUP\t1\tIdentity",
                "*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE",
                "PARAM\t0f3e6a3b-5d7c-4c1e-9a51-2b9d7f1c0a11\tAsset Code\tTEXT\t\t1\t1\t\t1",
                "PARAM\t7c1d2e3f-4a5b-4c6d-8e9f-0a1b2c3d4e5f\tWarranty\tINTEGER\t\t1\t1\t\t1",
            });
            return path;
        }

        private static bool CheckFirstParameter(Forms.Form f) => Answer<SharedParameterCreationManagerForm>(f, form =>
        {
            form.checkedListBoxParameters.SetItemChecked(0, true);
            form.buttonOK.PerformClick();
        });

        [Fact]
        public void Shared_parameters_are_bound_to_the_chosen_categories()
        {
            UIApplication uiApp = Open(WriteProject());
            uiApp.Application.SharedParametersFilename = WriteSharedParameterFile();
            using (var answers = new DialogAnswers(
                f => f.Name == "ModifyElementsCategories" && Act(() =>
                {
                    var list = (Forms.CheckedListBox)f.Controls.Find("checkedListBoxCategories", true)[0];
                    list.SetItemChecked(list.Items.IndexOf("Doors"), true);
                    list.SetItemChecked(list.Items.IndexOf("Walls"), true);
                    f.AcceptButton.PerformClick();
                }),
                CheckFirstParameter))
            {
                Assert.Equal(Result.Succeeded, new CommandCreateSharedParameters().Start(uiApp));
                answers.AssertAllAnswered();
            }

            Document doc = uiApp.ActiveUIDocument.Document;
            Definition assetCode = doc.ParameterBindings.Cast<Definition>().Single();
            Assert.Equal("Asset Code", assetCode.Name);
            var binding = (InstanceBinding)doc.ParameterBindings.get_Item(assetCode);
            Assert.Equal(new[] { "Doors", "Walls" }, binding.Categories.Cast<Category>().Select(c => c.Name).OrderBy(n => n));
        }

        [Fact]
        public void The_active_view_is_exported_as_a_625_pixel_JPG_and_its_scale_kept()
        {
            UIApplication uiApp = Open(CopyExample("Chair.rfa"));
            string image = Path.Combine(_temp, "Chair.jpg");
            using (var answers = new DialogAnswers(f => AnswerSaveFileDialog(f, image)))
            {
                Assert.Equal(Result.Succeeded, new CommandExportImageForSell().Start(uiApp));
                answers.AssertAllAnswered();
            }

            using (var bitmap = new Bitmap(image))
            {
                Assert.Equal(new Size(625, 625), bitmap.Size);
            }
            Assert.Equal(50, uiApp.ActiveUIDocument.Document.ActiveView.Scale);
        }

        [Fact]
        public void Every_family_of_a_folder_gets_the_chosen_parameter()
        {
            string folder = Path.Combine(_temp, "Families");
            Directory.CreateDirectory(Path.Combine(folder, "Seating"));
            File.Copy(Example, Path.Combine(folder, "Chair.rfa"));
            File.Copy(Example, Path.Combine(folder, "Seating", "Stool.rfa"));
            File.Copy(Example, Path.Combine(folder, "Chair.0001.rfa"));
            UIApplication uiApp = Open(WriteProject());
            uiApp.Application.SharedParametersFilename = WriteSharedParameterFile();

            using (var answers = new DialogAnswers(
                f => AnswerMessageBox(f, Forms.DialogResult.Yes),
                f => AnswerFolderBrowser(f, folder),
                f => AnswerMessageBox(f, Forms.DialogResult.Yes),
                CheckFirstParameter))
            {
                Assert.Equal(Result.Succeeded, new CommandUpdateFamilyWithParameter().Start(uiApp));
                answers.AssertAllAnswered();
            }

            foreach (string family in new[] { Path.Combine(folder, "Chair.rfa"), Path.Combine(folder, "Seating", "Stool.rfa") })
            {
                Document doc = uiApp.Application.OpenDocumentFile(family);
                FamilyParameter assetCode = doc.FamilyManager.get_Parameter("Asset Code");
                Assert.Equal(new Guid("0f3e6a3b-5d7c-4c1e-9a51-2b9d7f1c0a11"), assetCode.GUID);
                doc.Close(false);
            }
            Assert.False(File.Exists(Path.Combine(folder, "Chair.0001.rfa")));
        }

        [Fact]
        public void Options_and_general_configuration_are_saved_and_read_back()
        {
            UIApplication uiApp = Open(CopyExample("Chair.rfa"));
            using (var answers = new DialogAnswers(
                f => Answer<FormBrowserOptions>(f, form =>
                {
                    form.textBoxLibraryPath.Text = Path.Combine(_temp, "Library.xml");
                    form.checkBoxExportDWFX.Checked = true;
                    form.textBoxCompanyLibraryPath.Text = Path.Combine(_temp, "Company.xml");
                    form.buttonOK.PerformClick();
                }),
                f => Answer<FormBrowserOptions>(f, form =>
                {
                    Assert.Equal(Path.Combine(_temp, "Library.xml"), form.textBoxLibraryPath.Text);
                    Assert.True(form.checkBoxExportDWFX.Checked);
                    Assert.Equal(Path.Combine(_temp, "Company.xml"), form.textBoxCompanyLibraryPath.Text);
                    form.buttonCancel.PerformClick();
                }),
                f => Answer<GeneralConfigurationForm>(f, form =>
                {
                    form.checkBoxStartExternalSmartBrowserAutomaticaly.Checked = true;
                    form.buttonOK.PerformClick();
                }),
                f => Answer<GeneralConfigurationForm>(f, form =>
                {
                    Assert.True(form.checkBoxStartExternalSmartBrowserAutomaticaly.Checked);
                    form.buttonCancel.PerformClick();
                })))
            {
                Assert.Equal(Result.Succeeded, new CommandBrowserOptions().Start(uiApp));
                Assert.Equal(Result.Succeeded, new CommandBrowserOptions().Start(uiApp));
                Assert.Equal(Result.Succeeded, new CommandGeneralConfiguration().Start(uiApp));
                Assert.Equal(Result.Succeeded, new CommandGeneralConfiguration().Start(uiApp));
                answers.AssertAllAnswered();
            }
        }

        [Fact]
        public void The_external_browser_is_started_with_the_language_and_name()
        {
            string log = Path.Combine(_temp, "started.log");
            string folder = Path.GetDirectoryName(typeof(SBCore).Assembly.Location), program = Path.Combine(folder, "BelvaTro.Revit.SmartBrowserExternal.exe");
            File.Copy(Path.Combine(folder, "ExternalProgram.exe"), program, true);
            Environment.SetEnvironmentVariable("EXTERNALPROGRAM_LOG", log);
            try
            {
                Assert.Equal(Result.Succeeded, new CommandFamilyBrowser().Start(Open(CopyExample("Chair.rfa"))));
                for (int i = 0; i < 100 && !File.Exists(log); i++) System.Threading.Thread.Sleep(100);
                Assert.Equal("en|Smart Browser", File.ReadAllText(log).Trim());
            }
            finally
            {
                File.Delete(program);
                Environment.SetEnvironmentVariable("EXTERNALPROGRAM_LOG", null);
            }
        }

        [Fact]
        public void The_launch_count_asks_for_a_rating_on_the_30th_and_restarts_when_declined()
        {
            string valueName = StartUp.RegistryKey;
            StartUp.RegistryKey = "SBLaunchCount_Test_" + Guid.NewGuid().ToString("N");
            try
            {
                BraveNo.Utilities.RegistryConfig.SaveLastValue("Smart Browser", StartUp.RegistryKey, "5");
                StartUp.CheckForReviewShow();
                Assert.Equal("6", BraveNo.Utilities.RegistryConfig.LoadLastValue("Smart Browser", StartUp.RegistryKey, ""));

                BraveNo.Utilities.RegistryConfig.SaveLastValue("Smart Browser", StartUp.RegistryKey, "30");
                using (var answers = new DialogAnswers(f => Answer<FormRate>(f, form => form.buttonRate.PerformClick())))
                {
                    StartUp.CheckForReviewShow();
                    answers.AssertAllAnswered();
                }
                Assert.Equal("31", BraveNo.Utilities.RegistryConfig.LoadLastValue("Smart Browser", StartUp.RegistryKey, ""));
                Assert.Equal(FormRate.ReviewUrl, Ac.Gui.Controls.HttpLinkLauncher.LastOpenedLink);

                BraveNo.Utilities.RegistryConfig.SaveLastValue("Smart Browser", StartUp.RegistryKey, "30");
                using (var answers = new DialogAnswers(f => Answer<FormRate>(f, form => form.buttonLater.PerformClick())))
                {
                    StartUp.CheckForReviewShow();
                    answers.AssertAllAnswered();
                }
                Assert.Equal("0", BraveNo.Utilities.RegistryConfig.LoadLastValue("Smart Browser", StartUp.RegistryKey, ""));
            }
            finally
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Smart Browser", true))
                    key?.DeleteValue(StartUp.RegistryKey, false);
                StartUp.RegistryKey = valueName;
            }
        }

        /// <summary>
        /// The file as an older host saved it.
        /// </summary>
        private static string SaveAsOlder(string source, string path, string units = "METRIC")
        {
            XDocument file = XDocument.Load(source);
            file.Root.SetAttributeValue("version", "2019");
            file.Root.SetAttributeValue("units", units);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            file.Save(path);
            return path;
        }

        [Fact]
        public void Project_families_the_active_library_holds_are_loaded_again_from_its_files()
        {
            using (var library = new BrowserLibraryFixture())
            {
                string projectsDoor = Path.Combine(_temp, "Door.rfa");
                File.Copy(library.WriteFamily(@"Doors\Door.rfa", "OST_Doors", 300), projectsDoor);
                library.WriteFamily(@"Doors\Door.rfa", "OST_Doors", 300, 600);
                library.Run(ReaderMode.Read);
                new SBCore().Start(); // the application data folder, as the ribbon's first command sets it
                LibraryLocation location = library.Location;
                new LibrariesConfigFactory().Construct().Save(new BrowserLibrariesConfiguration { AvailableLibraries = { location }, ActiveLibraryID = location.ID });
                UIApplication uiApp = Open(WriteProject());
                Document doc = uiApp.ActiveUIDocument.Document;
                using (var transaction = new Transaction(doc, "Load"))
                {
                    transaction.Start();
                    doc.LoadFamily(projectsDoor);
                    doc.LoadFamily(CopyExample("Chair.rfa"));
                    transaction.Commit();
                }
                UIApplication family = Open(CopyExample("Stool.rfa"));

                var told = new List<string>();
                using (var answers = new DialogAnswers(f => AnswerMessageBox(f, Forms.DialogResult.OK, told), f => AnswerMessageBox(f, Forms.DialogResult.OK, told)))
                {
                    Assert.Equal(Result.Succeeded, new CommandUpdateFamiliesFromLibrary().Start(uiApp));
                    Assert.Equal(Result.Cancelled, new CommandUpdateFamiliesFromLibrary().Start(family));
                    answers.AssertAllAnswered();
                }

                Assert.Equal(new[] { "Chair:Standard", "Door:300 mm", "Door:600 mm" },
                    new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().Select(s => s.Family.Name + ":" + s.Name).OrderBy(n => n));
                Assert.Equal(new[] { "Updated from the library \"Library\": Door\nNot in the library: Chair", "Families are updated from the library in a project only." }, told);
            }
        }

        [Fact]
        public void Families_and_projects_of_a_folder_are_saved_in_the_hosts_version_without_their_backups()
        {
            string families = Path.Combine(_temp, "Families"), projects = Path.Combine(_temp, "Projects"), empty = Path.Combine(_temp, "Empty");
            string[] upgraded = { SaveAsOlder(Example, Path.Combine(families, "Chair.rfa")), SaveAsOlder(Example, Path.Combine(families, "Seating", "Stool.rfa")),
                SaveAsOlder(WriteProject(), Path.Combine(projects, "Office.rvt")) };
            string[] backups = { SaveAsOlder(Example, Path.Combine(families, "Chair.0001.rfa")), SaveAsOlder(WriteProject(), Path.Combine(projects, "Office.0002.rvt")) };
            string brokensBackup = SaveAsOlder(Example, Path.Combine(families, "Broken.0001.rfa"));
            File.WriteAllText(Path.Combine(families, "Broken.rfa"), "not a model");
            Directory.CreateDirectory(empty);
            UIApplication uiApp = Open(WriteProject());

            var told = new List<string>();
            using (var answers = new DialogAnswers(
                f => AnswerFolderBrowser(f, families), f => AnswerMessageBox(f, Forms.DialogResult.OK, told),
                f => AnswerFolderBrowser(f, projects), f => AnswerMessageBox(f, Forms.DialogResult.OK, told),
                f => AnswerFolderBrowser(f, empty), f => AnswerMessageBox(f, Forms.DialogResult.OK, told)))
            {
                Assert.Equal(Result.Succeeded, new CommandUpgradeFamilies().Start(uiApp));
                Assert.Equal(Result.Succeeded, new CommandUpgradeProjects().Start(uiApp));
                Assert.Equal(Result.Cancelled, new CommandUpgradeFamilies().Start(uiApp));
                answers.AssertAllAnswered();
            }

            Assert.All(upgraded, file => Assert.Equal("2021", (string)XDocument.Load(file).Root.Attribute("version")));
            Assert.All(backups, file => Assert.False(File.Exists(file)));
            Assert.True(File.Exists(brokensBackup));
            Assert.Equal(new[] { "2 files were saved in version 2021; 1 could not be opened or saved (see the log).",
                "1 files were saved in version 2021; 0 could not be opened or saved (see the log).",
                "The folder holds no family files. Select another folder." }, told);
        }

        [Fact]
        public void The_active_documents_units_are_given_to_every_family_of_a_folder()
        {
            string folder = Path.Combine(_temp, "Families");
            string[] families = { SaveAsOlder(Example, Path.Combine(folder, "Chair.rfa"), "IMPERIAL"), SaveAsOlder(Example, Path.Combine(folder, "Seating", "Stool.rfa"), "IMPERIAL") };
            UIApplication uiApp = Open(WriteProject());

            var told = new List<string>();
            using (var answers = new DialogAnswers(f => AnswerFolderBrowser(f, folder), f => AnswerMessageBox(f, Forms.DialogResult.OK, told)))
            {
                Assert.Equal(Result.Succeeded, new CommandTransferUnits().Start(uiApp));
                answers.AssertAllAnswered();
            }

            Assert.All(families, file => Assert.Equal("METRIC", (string)XDocument.Load(file).Root.Attribute("units")));
            Assert.Equal(new[] { "The units of Project were given to 2 families; 0 could not be opened or saved (see the log)." }, told);
        }

        [Fact]
        public void The_active_familys_types_are_written_to_its_type_catalog_and_kept()
        {
            string chair = CopyExample("Chair.rfa");
            XDocument file = XDocument.Load(chair);
            file.Root.Elements("familyType").Remove();
            Func<string, string, string, XElement> parameter = (name, storage, type) => new XElement("familyParameter",
                new XAttribute("name", name), new XAttribute("storage", storage), new XAttribute("parameterType", type), new XAttribute("instance", "false"));
            Func<string, string[], XElement> familyType = (name, values) => new XElement("familyType", new XAttribute("name", name),
                new[] { "Width", "Shelves", "Finish", "Body Material", "Tilt" }.Zip(values, (p, v) => new XElement("value", new XAttribute("parameter", p), new XAttribute("value", v))));
            file.Root.Add(parameter("Shelves", "Integer", "Integer"), parameter("Finish", "String", "Text"), parameter("Body Material", "ElementId", "Material"),
                parameter("Tilt", "Double", "Angle"), familyType("S 600", new[] { "1.9685039370078738", "3", "oiled", "1010", "0" }),
                familyType("M 762", new[] { "2.5", "4", "lacquered, white", "1011", "0.7853981633974483" }));
            file.Save(chair);
            UIApplication family = Open(chair);

            var told = new List<string>();
            using (var answers = new DialogAnswers(f => AnswerMessageBox(f, Forms.DialogResult.OK, told), f => AnswerMessageBox(f, Forms.DialogResult.OK, told)))
            {
                Assert.Equal(Result.Succeeded, new CommandExportFamilyToTypeCatalog().Start(family));
                Assert.Equal(Result.Cancelled, new CommandExportFamilyToTypeCatalog().Start(Open(WriteProject())));
                answers.AssertAllAnswered();
            }

            Assert.Equal(new[] { ",Width##LENGTH##FEET,Shelves##OTHER##,Finish##OTHER##,Body Material##OTHER##,Tilt##ANGLE##DEGREES",
                "S 600,1.9685039370078738,3,oiled,Oak,0", "M 762,2.5,4,\"lacquered, white\",Unused Steel,45" }, File.ReadAllLines(Path.Combine(_temp, "Chair.txt")));
            Assert.Equal(2, family.ActiveUIDocument.Document.FamilyManager.Types.Size);
            Assert.Equal(new[] { "The type catalog was written: " + Path.Combine(_temp, "Chair.txt"), "A type catalog is exported from a family document only." }, told);
        }

        [Fact]
        public void A_key_no_job_answers_fails()
        {
            var uiApp = Open(CopyExample("Chair.rfa"));
            string message = "";
            Assert.Equal(Result.Failed, new cImportDwfx().Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()));
        }

        private static bool Act(Action action)
        {
            action();
            return true;
        }

        private static bool Answer<T>(Forms.Form f, Action<T> action) where T : Forms.Form
        {
            if (!(f is T form)) return false;
            action(form);
            return true;
        }

        /// <summary>
        /// Answers a message box; its text goes to told when given.
        /// </summary>
        private static bool AnswerMessageBox(Forms.Form f, Forms.DialogResult result, List<string> told = null)
        {
            if (f.GetType().Name != "MessageBoxForm") return false;
            told?.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
            f.DialogResult = result;
            return true;
        }

        private static bool AnswerSaveFileDialog(Forms.Form f, string path)
        {
            if (!(f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) is Forms.SaveFileDialog)) return false;
            f.Controls.OfType<Forms.ComboBox>().Where(c => c.GetType() == typeof(Forms.ComboBox)).Skip(1).First().Text = path;
            f.Controls.OfType<Forms.Button>().First(b => b.Text == "Save").PerformClick();
            return true;
        }

        private static bool AnswerFolderBrowser(Forms.Form f, string path)
        {
            if (!(f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f) is Forms.FolderBrowserDialog dialog)) return false;
            dialog.SelectedPath = path;
            f.Controls.OfType<Forms.Button>().First(b => b.Text == "OK").PerformClick();
            return true;
        }

        /// <summary>
        /// Answers the dialogs that open, in order: each step is tried on the newest modal form
        /// until it takes it.
        /// </summary>
        private sealed class DialogAnswers : IDisposable
        {
            private readonly Queue<Func<Forms.Form, bool>> _steps;
            private readonly Forms.Timer _timer = new Forms.Timer { Interval = 50 };
            private Exception _failure;

            public DialogAnswers(params Func<Forms.Form, bool>[] steps)
            {
                _steps = new Queue<Func<Forms.Form, bool>>(steps);
                _timer.Tick += Tick;
                _timer.Start();
            }

            private void Tick(object sender, EventArgs e)
            {
                if (_steps.Count == 0) return;
                Forms.Form form = Forms.Application.OpenForms.Cast<Forms.Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (form == null) return;
                try
                {
                    if (_steps.Peek()(form)) _steps.Dequeue();
                }
                catch (Exception ex)
                {
                    _failure = ex;
                    _steps.Clear();
                    form.DialogResult = Forms.DialogResult.Cancel;
                }
            }

            public void AssertAllAnswered()
            {
                if (_failure != null) throw new Exception("A dialog was answered wrongly", _failure);
                Assert.Empty(_steps);
            }

            public void Dispose()
            {
                _timer.Stop();
                _timer.Dispose();
            }
        }
    }
}
