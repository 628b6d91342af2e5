/*
 * Describes the main settings tab of the configuration tree. It has a fixed tag, a caption looked
 * up under globalCaptionMainSettings, and a single embedded side image.
 */
using Ac.Mui;
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class MainSettingsTab : TreeViewTabProviderBase
    {
        public MainSettingsTab()
        {
            TAG = "MainSettingsTab";
            DisplayName = Localization.GetString("globalCaptionMainSettings", "Main Settings");
            // Only the side image is set here; TabOutterToolTipImage is not assigned by this
            // constructor.
            TabOutterImage = "pack://application:,,,/BraveNo.Revit.CutOpeningPro;component\\MepOpenings\\MepOpeningsConfig\\Resources\\Images\\Side\\CutOpening284x160.png";
        }

        public void RefreshTabImages(ConfigurationVM settings)
        {
        }
    }
}
