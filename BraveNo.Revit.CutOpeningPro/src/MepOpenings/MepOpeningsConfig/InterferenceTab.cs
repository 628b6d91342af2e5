/*
 * Describes the interference check tab of the configuration tree. It has a fixed tag, a caption
 * looked up under the key globalCaptionInterferenceCheck, and pack URIs for its side and tooltip
 * images, which are embedded in the BraveNo.Revit.CutOpeningPro assembly.
 */
using Ac.Mui;
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class InterferenceTab : TreeViewTabProviderBase
    {
        public InterferenceTab()
        {
            TAG = "InterferenceTab";
            DisplayName = Localization.GetString("globalCaptionInterferenceCheck", "Interference Check");
            // The pack URI resolves to a resource compiled into the BraveNo.Revit.CutOpeningPro
            // assembly, so the image path must match the project folder layout.
            TabOutterImage = "pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/Side/InterferenceCheck.png";
            TabOutterToolTipImage = "pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/ToolTips/InterferenceCheckToolTip.png";
        }

        public void RefreshTabImages(ConfigurationVM settings)
        {
        }
    }
}
