using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.CommonControls.UI.RepositoriesUI.RepositoryPath.ModelView;
using BraveNo.CommonControls.UI.TreeConfiguration.Configuration;
using BraveNo.ElementExtentions;
using BraveNo.Global;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.Dimensions;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Utilities.AppDomainUtils;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// The openings add-in's settings files: the structural openings settings behind their window and
    /// the named configurations of the configuration window, kept in the folder the path setting names.
    /// </summary>
    public class OpeningsSettingsTests
    {
        [Fact]
        public void Structural_settings_start_from_the_defaults_and_OK_writes_what_the_panels_changed()
        {
            string file = ApplicationData.GetFileName("StructuralOpeningsSettings.xml", false);
            byte[] kept = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                File.Delete(file);
                var docH = new DocumentContainer(new UIApplication(new Autodesk.Revit.ApplicationServices.Application()) { ActiveUIDocument = new UIDocument(new Document()) });
                var window = new StructuralOpeningsSettingsMainViewModel(docH, StructuralOpeningsSettings.ConstructRepository());
                bool? closed = null;
                window.Close += result => closed = result;
                window.ViewLoaded();
                // No file yet: 400 mm between the architectural and the structural wall.
                Assert.Equal(0.4 / 0.3048, window.DistanceControlViewModel.InsertionSettings.MaximumDistanceBetweenArchAndStruct, 9);
                window.DistanceControlViewModel.InsertionSettings.InsertToAllFound = true;
                window.JoinViewModel.JoinerySettings.AutoJoinDistance = 0.5;
                window.BottomOffsetViewModel.ExtendOpeningSettings.ExtendOpeningToStructuralWallsBase = true;
                Assert.True(window.OkCommand.CanExecute(null));
                window.OkCommand.Execute(null);
                Assert.True(closed);

                StructuralOpeningsSettings read = StructuralOpeningsSettings.ConstructRepository().Load();
                Assert.True(read.InsertionSettings.InsertToAllFound);
                Assert.Equal(0.5, read.JoinerySettings.AutoJoinDistance);
                Assert.True(read.JoinerySettings.AllowJoinBetweenDoorAndWindowOpenings);
                Assert.True(read.ExpansionSettings.ExtendOpeningToStructuralWallsBase);
            }
            finally
            {
                File.Delete(file);
                if (kept != null) File.WriteAllBytes(file, kept);
            }
        }

        [Fact]
        public void A_configuration_saved_under_a_name_is_read_back_and_as_the_folders_default()
        {
            string pathFile = ApplicationData.GetFileName("PathConfiguration.xml", false);
            byte[] kept = File.Exists(pathFile) ? File.ReadAllBytes(pathFile) : null;
            string folder = Path.Combine(Path.GetTempPath(), "co-configs-" + Guid.NewGuid());
            try
            {
                // The configurations folder is the one the path setting names.
                new ConfigurePathsViewModel(ConfigManagerCutOpening.ConstructCutOpeningPathsConfigurationRepository(), null) { Path = folder }.Save();
                Assert.Equal(folder, ConfigManagerCutOpening.GetCOConfigurationsFolderPath());

                var config = new ConfigurationVM();
                config.MainSettings.UseModelessDialogs = true;
                var insulation = new InsulationDuctVM { Insulation = 0.1 };
                insulation.RectangularDuct.Offsets.Offsets.Add(new OffsetsVM(OpeningShape.Rectangle, 0, 1, 0.2, 0.05, 0.05));
                config.InsulationSettings.DuctsInsulations.Insulations.Add(insulation);
                config.Persist("Walls and ducts");
                Assert.True(File.Exists(Path.Combine(folder, "Wallsandducts.xml")));

                ConfigurationVM read = ConfigurationVM.Get("Walls and ducts");
                Assert.Equal("Walls and ducts", read.ConfigurationName);
                Assert.True(read.MainSettings.UseModelessDialogs);
                OffsetsVM offset = Assert.Single(Assert.Single(read.InsulationSettings.DuctsInsulations.Insulations).RectangularDuct.Offsets.Offsets);
                Assert.Equal(0.2, offset.CutOffset);
                Assert.Null(ConfigurationVM.Get("Other"));

                // The window's OK marks the selected configuration the folder's default.
                Assert.Null(ConfigurationVM.GetConfig());
                new DefaultConfigurationInfo { ConfigurationName = "Walls and ducts", FilePath = Path.Combine(folder, ConfigurationFilesRepositorySimple<ConfigurationVM>.DefaultConfigurationFileName) }.Persist();
                Assert.Equal(config.GUID, ConfigurationVM.GetConfig().GUID);
            }
            finally
            {
                File.Delete(pathFile);
                if (kept != null) File.WriteAllBytes(pathFile, kept);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void A_rule_spanning_an_element_with_thicker_insulation_keeps_its_range_when_the_preview_creates_rules()
        {
            var rules = new OffsetsCollectionVM();
            rules.Offsets.Add(new OffsetsVM(OpeningShape.Rectangle, 0, 5, 0.1, 0, 0));
            var pair = new ElementPair { CuttingElement = new CuttingElement { InsulationThickness = 0.1 }, Dimentions = new DimensionsInfo { Dim1 = 1, Dim2 = 2 } };
            var reason = ExcludeReason.NotExcluded;

            rules.ProceedCutElement(pair, RecDimmensionPriority.Both, ref reason, PerformAction.Preview);

            OffsetsVM rule = Assert.Single(rules.Offsets);
            Assert.Equal(0, rule.From);
            Assert.Equal(5, rule.To);
        }
    }
}
