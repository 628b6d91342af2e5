using BraveNo.Revit.CutOpeningPro.Enums;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM
{
    public interface IInsulation
    {
        /// <summary>
        /// Indicator showing if insulation was used instead of actual element size.
        /// </summary>
        bool ShowNotificationCircle { get; set; }
        /// <summary>
        /// Gets or sets value indicating if element is selected.
        /// </summary>
        bool IsSelected { get; set; }
        /// <summary>
        /// Gets or sets value indicating if selected DataGridView cell is edited
        /// </summary>
        bool IsSelectedCellEdited { get; set; }

        /// <summary>
        /// Insulation thickness added to the element size when the opening is sized.
        /// </summary>
        double Insulation { get; set; }

        string InsulationDisplay { get; set; }
        ElementCategory ElementCat { get; set; }

        OffsetJoinInterferenceSettingsVM OffsetJoinInterferenceSettings { get; set; }
    }
}
