/*
 * Describes the offsets tab of the configuration tree. Its tag is fixed, while the caller passes
 * in its caption, side image and tooltip image.
 */
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class OffsetsTab : TreeViewTabProviderBase
    {
        public OffsetsTab(string tabOutterImage, string displayName, string tabOuterToolTipImage)
        {
            // The TAG value is the only fixed setting.
            TAG = "OffsetsTab";
            DisplayName = displayName;
            TabOutterImage = tabOutterImage;
            TabOutterToolTipImage = tabOuterToolTipImage;
        }

        public void RefreshTabImages(ConfigurationVM settings)
        {
        }
    }
}
