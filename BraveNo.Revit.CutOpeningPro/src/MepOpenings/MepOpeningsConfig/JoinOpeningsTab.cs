/*
 * Describes the join openings tab of the configuration tree. It has a fixed tag, a caption looked
 * up under globalCaptionJoinOpenings, and side and tooltip images taken from the JoinAndOffset
 * resources embedded in the BraveNo.Revit.CutOpeningPro assembly.
 */
using System.Text;
using BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig.ConfigClassesVM;
using BraveNo.CommonControls.UI.TreeConfiguration.Classes;
using Ac.Mui;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class JoinOpeningsTab : TreeViewTabProviderBase
    {
        public JoinOpeningsTab()
        {
            TAG = "JoinOpeningsTab";
            DisplayName = Localization.GetString("globalCaptionJoinOpenings", "Join Openings");
            // Both images come from pack URIs, so renaming or moving the PNG files in the project
            // requires updating these strings.
            TabOutterImage = "pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/Side/JoinAndOffset.png";
            TabOutterToolTipImage = "pack://application:,,,/BraveNo.Revit.CutOpeningPro;component/MepOpenings/MepOpeningsConfig/Resources/Images/ToolTips/JoinAndOffsetToolTip.png";
        }

        public void RefreshTabImages(ConfigurationVM settings)
        {
        }
    }
}
