/*
 * Has no members beyond an empty default constructor and an empty copy constructor.
 */
using DB = Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.MepOpeningsConfig
{
    public class SettingsVM
    {
        public SettingsVM()
        {
        }
        public SettingsVM(SettingsVM settingsVM)
        {
        }
    }
}
