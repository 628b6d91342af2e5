using BraveNo.Global;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Revit.CutOpeningPro.DTOs;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Utilities.SerializationUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    /// <summary>
    /// A whole openings configuration: main settings, insulations and the settings of each cutting
    /// element category. Kept as one XML file in the configurations folder.
    /// </summary>
    [XmlRoot("Configuration")]
    public class ConfigurationVM : BindableBase, IConfiguration
    {
        private string _configurationName = "Default Configuration";
        private MainSettingsVM _mainSettings = new MainSettingsVM();
        private InsulationSettingsVM _insulationSettings = new InsulationSettingsVM();

        public string GUID { get; set; } = Guid.NewGuid().ToString();

        public string ConfigurationName
        {
            get => _configurationName;
            set => SetProperty(ref _configurationName, value);
        }

        public bool IsPedefinedConfig { get; set; }

        public MainSettingsVM MainSettings
        {
            get => _mainSettings;
            set => SetProperty(ref _mainSettings, value);
        }

        public InsulationSettingsVM InsulationSettings
        {
            get => _insulationSettings;
            set => SetProperty(ref _insulationSettings, value);
        }

        public CommonSettingsVM RectangularDuctsConfig { get; set; } = new CommonSettingsVM(ElementCategory.RectangularDuct);
        public CommonSettingsVM RoundDuctsConfig { get; set; } = new CommonSettingsVM(ElementCategory.RoundDuct);
        public CommonSettingsVM OvalDuctsConfig { get; set; } = new CommonSettingsVM(ElementCategory.OvalDuct);
        public CommonSettingsVM PipesFireProtectionConfig { get; set; } = new CommonSettingsVM(ElementCategory.PipesFireProtection);
        public CommonSettingsVM PipesPlumbingConfig { get; set; } = new CommonSettingsVM(ElementCategory.PipesPlumbing);
        public CommonSettingsVM PipesSanitaryConfig { get; set; } = new CommonSettingsVM(ElementCategory.PipesSanitary);
        public CommonSettingsVM PipesHydronicConfig { get; set; } = new CommonSettingsVM(ElementCategory.PipesHydronic);
        public CommonSettingsVM PipesOtherConfig { get; set; } = new CommonSettingsVM(ElementCategory.PipesOther);
        public CommonSettingsVM CableTraysConfig { get; set; } = new CommonSettingsVM(ElementCategory.CableTrays);
        public CommonSettingsVM ConduitsConfig { get; set; } = new CommonSettingsVM(ElementCategory.Conduits);
        public CommonSettingsVM BeamsConfig { get; set; } = new CommonSettingsVM(ElementCategory.Beams);

        /// <summary>
        /// The default configuration of the configurations folder.
        /// </summary>
        public static ConfigurationVM GetConfig()
        {
            return ConfigManagerCutOpening.GetDefaultConfigStatic();
        }

        /// <summary>
        /// The configuration saved under the name, or null.
        /// </summary>
        public static ConfigurationVM Get(string configurationName)
        {
            string path = GetPath(configurationName);
            if (!File.Exists(path)) return null;
            return Serializer.DeserializeXml(typeof(ConfigurationVM), path, true) as ConfigurationVM;
        }

        /// <summary>
        /// Saves the configuration in the configurations folder; a non-empty name renames it first.
        /// </summary>
        public void Persist(string configurationName)
        {
            if (!string.IsNullOrWhiteSpace(configurationName))
                ConfigurationName = configurationName;
            string path = GetPath(ConfigurationName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Serializer.SerializeXml(this, path);
        }

        private static string GetPath(string configurationName)
        {
            return Path.Combine(ConfigManagerCutOpening.GetCOConfigurationsFolderPath(), (configurationName ?? "").Replace(" ", "") + ".xml");
        }

        /// <summary>
        /// Clears every review flag.
        /// </summary>
        public void ResetNotification()
        {
            if (MainSettings != null) MainSettings.ShowNotificationCircle = false;
            CategoryConfigs().ForEach(x => x.ShowNotificationCircle = false);
            InsulationSettings?.DuctsInsulations?.ResetNotification();
            InsulationSettings?.PipesInsulations?.ResetNotification();
            InsulationSettings?.CableTraysInsulations?.ResetNotification();
            InsulationSettings?.ConduitsInsulations?.ResetNotification();
            InsulationSettings?.BeamsInsulations?.ResetNotification();
        }

        /// <summary>
        /// Applies the configuration to the read pairs; rules missing for them are created and
        /// flagged for review.
        /// </summary>
        public void ProceedCutElements(List<ElementPair> pairs)
        {
            pairs?.ForEach(x => AssignOpeningsData(x, PerformAction.Preview));
        }

        /// <summary>
        /// Applies the configuration to a pair before its opening is inserted.
        /// </summary>
        public void AssignMissingOpeningsData(ElementPair pair)
        {
            AssignOpeningsData(pair, PerformAction.Insert);
        }

        public void AssignMissingOpeningsData(List<ElementPair> pairs)
        {
            pairs?.ForEach(x => AssignOpeningsData(x, PerformAction.Insert));
        }

        /// <summary>
        /// Puts the join rule of the pair's size and insulation on the pair.
        /// </summary>
        public void CollectJoineryDataForElementPair(ElementPair pair)
        {
            CollectJoineryData(pair, PerformAction.Insert);
        }

        private void AssignOpeningsData(ElementPair pair, PerformAction action)
        {
            if (pair?.CuttingElement == null) return;
            var category = pair.CuttingElement.ElementCategory;
            var common = GetCategoryConfig(category);
            var insulations = GetInsulations(category);
            if (common == null || insulations == null) return;

            pair.ProcessedByConfigName = ConfigurationName;
            if (MainSettings != null)
            {
                pair.MarkingParameter = MainSettings.MarkParameter;
                pair.ElevationParameter = MainSettings.ElevationParameter;
            }

            var reason = ExcludeReason.NotExcluded;
            var settings = (insulations.GetApropriateInsulation(pair, action) as InsulationVMBase)?.GetOffsetJoinInterferenceSettingsVM(category);
            if (settings == null)
            {
                reason = ExcludeReason.InsulationNotFound;
            }
            else
            {
                settings.Offsets.ProceedCutElement(pair, common.RectanleDimPriority, ref reason, action);
                InterferenceVM interference = null;
                if (settings.Interference != null
                    && !settings.Interference.CheckForFullInterference(pair, common.RectanleDimPriority, action, ref interference)
                    && reason == ExcludeReason.NotExcluded)
                {
                    reason = interference == null || interference.ShowNotificationCircle
                        ? ExcludeReason.NoInterferenceSettings
                        : ExcludeReason.DoesNotMeetInterferenceRequirements;
                }
                if (!CollectJoineryData(pair, action) && reason == ExcludeReason.NotExcluded)
                    reason = ExcludeReason.NoJoinSettings;
                if (reason == ExcludeReason.NotExcluded && !common.CheckDimensions(pair))
                    reason = ExcludeReason.OpeningIsToSmall;
            }
            common.AssignMarkingAndElevationParameters(pair);

            if (reason != ExcludeReason.NotExcluded)
            {
                if (action == PerformAction.Preview) common.ShowNotificationCircle = true;
                if (pair.ExcludeReason == ExcludeReason.NotExcluded) pair.ExcludeReason = reason;
            }
        }

        private bool CollectJoineryData(ElementPair pair, PerformAction action)
        {
            if (pair?.CuttingElement == null) return false;
            var category = pair.CuttingElement.ElementCategory;
            var common = GetCategoryConfig(category);
            var settings = (GetInsulations(category)?.GetApropriateInsulation(pair, action) as InsulationVMBase)?.GetOffsetJoinInterferenceSettingsVM(category);
            var join = settings?.JoinOpenings?.GetJoinOpeningSettings(pair, common?.RectanleDimPriority ?? RecDimmensionPriority.Both, action);
            if (join == null) return false;
            pair.JoinerySettings = new JoineryData(join.Insulation, join.IntersectionOffsetFeet, join.AutoJoin);
            return true;
        }

        private List<CommonSettingsVM> CategoryConfigs()
        {
            return new List<CommonSettingsVM> { RectangularDuctsConfig, RoundDuctsConfig, OvalDuctsConfig, PipesFireProtectionConfig, PipesPlumbingConfig,
                PipesSanitaryConfig, PipesHydronicConfig, PipesOtherConfig, CableTraysConfig, ConduitsConfig, BeamsConfig }.Where(x => x != null).ToList();
        }

        private CommonSettingsVM GetCategoryConfig(ElementCategory category)
        {
            switch (category)
            {
                case ElementCategory.RectangularDuct: return RectangularDuctsConfig;
                case ElementCategory.RoundDuct: return RoundDuctsConfig;
                case ElementCategory.OvalDuct: return OvalDuctsConfig;
                case ElementCategory.PipesFireProtection: return PipesFireProtectionConfig;
                case ElementCategory.PipesPlumbing: return PipesPlumbingConfig;
                case ElementCategory.PipesSanitary: return PipesSanitaryConfig;
                case ElementCategory.PipesHydronic: return PipesHydronicConfig;
                case ElementCategory.PipesOther: return PipesOtherConfig;
                case ElementCategory.CableTrays: return CableTraysConfig;
                case ElementCategory.Conduits: return ConduitsConfig;
                case ElementCategory.Beams: return BeamsConfig;
            }
            return null;
        }

        private IInsulationsCollection GetInsulations(ElementCategory category)
        {
            switch (category)
            {
                case ElementCategory.RectangularDuct:
                case ElementCategory.RoundDuct:
                case ElementCategory.OvalDuct:
                    return InsulationSettings?.DuctsInsulations;
                case ElementCategory.PipesFireProtection:
                case ElementCategory.PipesPlumbing:
                case ElementCategory.PipesSanitary:
                case ElementCategory.PipesHydronic:
                case ElementCategory.PipesOther:
                    return InsulationSettings?.PipesInsulations;
                case ElementCategory.CableTrays: return InsulationSettings?.CableTraysInsulations;
                case ElementCategory.Conduits: return InsulationSettings?.ConduitsInsulations;
                case ElementCategory.Beams: return InsulationSettings?.BeamsInsulations;
            }
            return null;
        }
    }
}
