/*
 * Describes the insulation settings tab of the configuration tree. Its tag is fixed, while the
 * caller supplies its caption and both images.
 */
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class InsulationSettingTab : TreeViewTabProviderBase
    {
        /// <summary>
        /// Each string argument is stored unchanged; tabOuterToolTipImage becomes
        /// TabOutterToolTipImage.
        /// </summary>
        public InsulationSettingTab(string tabOutterImage, string displayName, string tabOuterToolTipImage)
        {
            TAG = "InsulationSettingTab";
            DisplayName = displayName;
            TabOutterImage = tabOutterImage;
            TabOutterToolTipImage = tabOuterToolTipImage;
        }

        public void RefreshTabImages(ConfigurationVM settings)
        {
        }
    }
}
