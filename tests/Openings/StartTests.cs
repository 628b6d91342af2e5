using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ac.Gui.Controls;
using Parameter = Ac.Products.Parameter;
using Parameters = Ac.Products.Parameters;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Revit.CutOpeningPro;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.Extentions.AppVerCheckUtils;
using WebService;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// The openings add-in's start: its package check and the commands that only open a link.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Link_commands_open_the_component_address_else_their_own()
        {
            Parameters parameters = CurrentComponent.Component.Parameters;
            List<Parameter> kept = parameters.ToList();
            var commandData = new ExternalCommandData(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));
            string message = "";
            try
            {
                Assert.Equal(Result.Succeeded, new CommandUpdate().Execute(commandData, ref message, new ElementSet()));
                Assert.Equal(parameters.GetValue("UpdateUrl"), HttpLinkLauncher.LastOpenedLink);
                new cUpgradePro().Execute(commandData, ref message, new ElementSet());
                Assert.Equal(parameters.GetValue("UpgradeProUrl"), HttpLinkLauncher.LastOpenedLink);

                parameters.RemoveAll(x => x.Key == "UpdateUrl" || x.Key == "UpgradeProUrl");
                new CommandUpdate().Execute(commandData, ref message, new ElementSet());
                Assert.Equal(CommandUpdate.UpdateUrl, HttpLinkLauncher.LastOpenedLink);
                new cUpgradePro().Execute(commandData, ref message, new ElementSet());
                Assert.Equal("http://www.vendor.example/Revit-BIM-tool/Cut-Opening-Pro.html", HttpLinkLauncher.LastOpenedLink);
            }
            finally
            {
                parameters.Clear();
                parameters.AddRange(kept);
            }
        }

        [Fact]
        public void The_update_check_asks_the_web_service_and_without_an_answer_finds_no_update()
        {
            string folder = Path.Combine(Path.GetTempPath(), "openings-versions-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "public", "apps"));
            string kept = VersionCheck.WebServiceAddress;
            try
            {
                using (var service = new WebServiceStandIn(folder, Tests.Dock.CatalogueTests.FreePort()))
                {
                    service.Start();
                    VersionCheck.WebServiceAddress = service.BaseAddress;
                    string url = "";
                    File.WriteAllText(Path.Combine(folder, "public", "apps", "CutOpening.json"), "{\"Version\":\"2021.1.3\",\"InstallerUrl\":\"http://localhost/CutOpening.msi\"}");
                    Assert.True(VersionCheck.IsUpdateRequiredForCurrentBuild("CutOpening", ref url, "P1", 1, 2021, 2));
                    Assert.Equal("http://localhost/CutOpening.msi", url);
                    url = "";
                    Assert.False(VersionCheck.IsUpdateRequiredForCurrentBuild("CutOpening", ref url, "P1", 1, 2021, 3));
                    Assert.False(VersionCheck.IsUpdateRequiredForCurrentBuild("Another", ref url, "P1", 1, 2021, 0));
                    Assert.Equal("", url);
                }
                // The service has stopped.
                string none = "";
                Assert.False(VersionCheck.IsUpdateRequiredForCurrentBuild("CutOpening", ref none, "P1", 1, 2021, 0));
            }
            finally
            {
                VersionCheck.WebServiceAddress = kept;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Without_its_package_file_the_add_in_says_so_and_fails_its_start()
        {
            // A copy of the program's folder without the package file, in a domain of its own, as
            // the package types stay unusable in a domain once their loading failed.
            string source = Path.GetDirectoryName(typeof(CurrentPackage).Assembly.Location);
            string folder = Path.Combine(Path.GetTempPath(), "openings-nopackage-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            AppDomain domain = null;
            try
            {
                foreach (string file in Directory.GetFiles(source, "*.dll"))
                    File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
                domain = AppDomain.CreateDomain("openings-nopackage", null, new AppDomainSetup { ApplicationBase = folder });
                domain.DoCallBack(CheckInThisDomain);

                Assert.Equal(Result.Failed, (Result)domain.GetData("started"));
                string[] told = (string[])domain.GetData("told");
                Assert.Contains(told, x => x.Contains("Unable to load product information."));
                Assert.Contains(told, x => x.Contains("Failed to load product information for software"));
            }
            finally
            {
                if (domain != null)
                    AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }

        private static void CheckInThisDomain()
        {
            var told = new List<string>();
            // The message boxes are modal: a timer of their message loop reads and closes them.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    told.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                var application = new UIControlledApplication(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()));
                AppDomain.CurrentDomain.SetData("started", new BraveNo.Revit.CutOpeningPro.Applications.StartUp().OnStartup(application));
            }
            finally
            {
                timer.Dispose();
            }
            AppDomain.CurrentDomain.SetData("told", told.ToArray());
        }
    }
}
