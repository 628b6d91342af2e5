using BraveNo.Global;
using BraveNo.Revit.CutOpeningPro.Enums;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.ObservableCollections;
using BraveNo.Utilities;
using System.Linq;
using System.Xml.Serialization;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    /// <summary>
    /// One insulation thickness with the offsets, join and interference settings used for it.
    /// </summary>
    public abstract class InsulationVMBase : BindableBase, IInsulation
    {
        private bool _showNotificationCircle;
        private double _insulation;
        private string _insulationDisplay;
        private ElementCategory _elementCat;

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        [XmlIgnore]
        public bool IsSelected { get; set; }

        [XmlIgnore]
        public bool IsSelectedCellEdited { get; set; }

        public double Insulation
        {
            get => _insulation;
            set => SetProperty(ref _insulation, value);
        }

        [XmlIgnore]
        public string InsulationDisplay
        {
            get => _insulationDisplay;
            set => SetProperty(ref _insulationDisplay, value);
        }

        /// <summary>
        /// The category the settings are shown for (set by the view).
        /// </summary>
        [XmlIgnore]
        public ElementCategory ElementCat
        {
            get => _elementCat;
            set
            {
                SetProperty(ref _elementCat, value);
                OnPropertyChanged(nameof(OffsetJoinInterferenceSettings));
            }
        }

        /// <summary>
        /// The settings of the current category.
        /// </summary>
        [XmlIgnore]
        public OffsetJoinInterferenceSettingsVM OffsetJoinInterferenceSettings
        {
            get => GetOffsetJoinInterferenceSettingsVM(ElementCat);
            set => SetOffsetJoinInterferenceSettingsVM(ElementCat, value);
        }

        public abstract OffsetJoinInterferenceSettingsVM GetOffsetJoinInterferenceSettingsVM(ElementCategory category);

        protected abstract void SetOffsetJoinInterferenceSettingsVM(ElementCategory category, OffsetJoinInterferenceSettingsVM settings);

        /// <summary>
        /// Clears the review flags of the insulation and of its settings.
        /// </summary>
        public virtual void ResetNotification()
        {
            ShowNotificationCircle = false;
        }

        protected static void ResetNotification(OffsetJoinInterferenceSettingsVM settings)
        {
            if (settings == null) return;
            settings.ShowNotificationCircle = false;
            if (settings.Offsets != null)
            {
                settings.Offsets.ShowNotificationCircle = false;
                settings.Offsets.Offsets?.ToList().ForEach(x => x.ShowNotificationCircle = false);
            }
            if (settings.JoinOpenings != null)
            {
                settings.JoinOpenings.ShowNotificationCircle = false;
                settings.JoinOpenings.JoinOpenings?.ToList().ForEach(x => x.ShowNotificationCircle = false);
            }
            if (settings.Interference != null)
            {
                settings.Interference.ShowNotificationCircle = false;
                settings.Interference.Interferences?.ToList().ForEach(x => x.ShowNotificationCircle = false);
            }
        }
    }

    /// <summary>
    /// Insulation of a category with one settings set (cable trays, conduits, beams).
    /// </summary>
    public abstract class InsulationSingleVM : InsulationVMBase
    {
        private OffsetJoinInterferenceSettingsVM _settings = new OffsetJoinInterferenceSettingsVM();

        [XmlElement("OffsetJoinInterferenceSettings")]
        public OffsetJoinInterferenceSettingsVM Settings
        {
            get => _settings;
            set => SetProperty(ref _settings, value);
        }

        public override OffsetJoinInterferenceSettingsVM GetOffsetJoinInterferenceSettingsVM(ElementCategory category) => Settings;

        protected override void SetOffsetJoinInterferenceSettingsVM(ElementCategory category, OffsetJoinInterferenceSettingsVM settings) => Settings = settings;

        public override void ResetNotification()
        {
            base.ResetNotification();
            ResetNotification(Settings);
        }
    }

    [XmlType("InsulationDuct")]
    public class InsulationDuctVM : InsulationVMBase
    {
        public OffsetJoinInterferenceSettingsVM RectangularDuct { get; set; } = new OffsetJoinInterferenceSettingsVM();
        public OffsetJoinInterferenceSettingsVM RoundDuct { get; set; } = new OffsetJoinInterferenceSettingsVM();
        public OffsetJoinInterferenceSettingsVM OvalDuct { get; set; } = new OffsetJoinInterferenceSettingsVM();

        public override OffsetJoinInterferenceSettingsVM GetOffsetJoinInterferenceSettingsVM(ElementCategory category)
        {
            switch (category)
            {
                case ElementCategory.RectangularDuct: return RectangularDuct;
                case ElementCategory.RoundDuct: return RoundDuct;
                case ElementCategory.OvalDuct: return OvalDuct;
            }
            return null;
        }

        protected override void SetOffsetJoinInterferenceSettingsVM(ElementCategory category, OffsetJoinInterferenceSettingsVM settings)
        {
            switch (category)
            {
                case ElementCategory.RectangularDuct: RectangularDuct = settings; break;
                case ElementCategory.RoundDuct: RoundDuct = settings; break;
                case ElementCategory.OvalDuct: OvalDuct = settings; break;
            }
        }

        public override void ResetNotification()
        {
            base.ResetNotification();
            ResetNotification(RectangularDuct);
            ResetNotification(RoundDuct);
            ResetNotification(OvalDuct);
        }
    }

    [XmlType("InsulationPipe")]
    public class InsulationPipeVM : InsulationVMBase
    {
        public OffsetJoinInterferenceSettingsVM PipesFireProtection { get; set; } = new OffsetJoinInterferenceSettingsVM();
        public OffsetJoinInterferenceSettingsVM PipesPlumbing { get; set; } = new OffsetJoinInterferenceSettingsVM();
        public OffsetJoinInterferenceSettingsVM PipesSanitary { get; set; } = new OffsetJoinInterferenceSettingsVM();
        public OffsetJoinInterferenceSettingsVM PipesHydronic { get; set; } = new OffsetJoinInterferenceSettingsVM();
        public OffsetJoinInterferenceSettingsVM PipesOther { get; set; } = new OffsetJoinInterferenceSettingsVM();

        public override OffsetJoinInterferenceSettingsVM GetOffsetJoinInterferenceSettingsVM(ElementCategory category)
        {
            switch (category)
            {
                case ElementCategory.PipesFireProtection: return PipesFireProtection;
                case ElementCategory.PipesPlumbing: return PipesPlumbing;
                case ElementCategory.PipesSanitary: return PipesSanitary;
                case ElementCategory.PipesHydronic: return PipesHydronic;
                case ElementCategory.PipesOther: return PipesOther;
            }
            return null;
        }

        protected override void SetOffsetJoinInterferenceSettingsVM(ElementCategory category, OffsetJoinInterferenceSettingsVM settings)
        {
            switch (category)
            {
                case ElementCategory.PipesFireProtection: PipesFireProtection = settings; break;
                case ElementCategory.PipesPlumbing: PipesPlumbing = settings; break;
                case ElementCategory.PipesSanitary: PipesSanitary = settings; break;
                case ElementCategory.PipesHydronic: PipesHydronic = settings; break;
                case ElementCategory.PipesOther: PipesOther = settings; break;
            }
        }

        public override void ResetNotification()
        {
            base.ResetNotification();
            ResetNotification(PipesFireProtection);
            ResetNotification(PipesPlumbing);
            ResetNotification(PipesSanitary);
            ResetNotification(PipesHydronic);
            ResetNotification(PipesOther);
        }
    }

    /// <summary>
    /// Cable tray insulation; beams keep their settings in the same form.
    /// </summary>
    [XmlType("InsulationCableTray")]
    public class InsulationCableTrayVM : InsulationSingleVM
    {
    }

    [XmlType("InsulationConduit")]
    public class InsulationConduitVM : InsulationSingleVM
    {
    }

    /// <summary>
    /// The insulation thicknesses of one group of categories.
    /// </summary>
    public class InsulationsCollectionVM<T> : BindableBase, IInsulationsCollection where T : InsulationVMBase, new()
    {
        private bool _showNotificationCircle;
        private ObservableCollectionWithItemChangeEvent<T> _insulations = new ObservableCollectionWithItemChangeEvent<T>();

        [XmlIgnore]
        public bool ShowNotificationCircle
        {
            get => _showNotificationCircle;
            set => SetProperty(ref _showNotificationCircle, value);
        }

        public ObservableCollectionWithItemChangeEvent<T> Insulations
        {
            get => _insulations ?? (_insulations = new ObservableCollectionWithItemChangeEvent<T>());
            set => SetProperty(ref _insulations, value);
        }

        /// <summary>
        /// The thinnest insulation not thinner than the element's. In Preview, when none is, one of
        /// the element's thickness is added and flagged for review.
        /// </summary>
        public IInsulation GetApropriateInsulation(ElementPair cutElement, PerformAction action)
        {
            double thickness = cutElement?.CuttingElement?.InsulationThickness ?? 0;
            var found = Insulations.Where(x => x != null && (x.Insulation > thickness || x.Insulation.IsDoublesEqual(thickness)))
                                   .OrderBy(x => x.Insulation).FirstOrDefault();
            if (found == null && action == PerformAction.Preview)
            {
                found = new T { Insulation = thickness, ShowNotificationCircle = true };
                Insulations.Add(found);
                ShowNotificationCircle = true;
            }
            return found;
        }

        public void ResetNotification()
        {
            ShowNotificationCircle = false;
            Insulations.ToList().ForEach(x => x?.ResetNotification());
        }
    }

    /// <summary>
    /// The insulation thicknesses of all categories.
    /// </summary>
    [XmlType("InsulationSettings")]
    public class InsulationSettingsVM : BindableBase
    {
        public InsulationsCollectionVM<InsulationDuctVM> DuctsInsulations { get; set; } = new InsulationsCollectionVM<InsulationDuctVM>();
        public InsulationsCollectionVM<InsulationPipeVM> PipesInsulations { get; set; } = new InsulationsCollectionVM<InsulationPipeVM>();
        public InsulationsCollectionVM<InsulationCableTrayVM> CableTraysInsulations { get; set; } = new InsulationsCollectionVM<InsulationCableTrayVM>();
        public InsulationsCollectionVM<InsulationConduitVM> ConduitsInsulations { get; set; } = new InsulationsCollectionVM<InsulationConduitVM>();
        public InsulationsCollectionVM<InsulationCableTrayVM> BeamsInsulations { get; set; } = new InsulationsCollectionVM<InsulationCableTrayVM>();
    }
}
