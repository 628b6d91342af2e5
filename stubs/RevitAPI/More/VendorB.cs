// Stand-in for the host's API (Revit): the ribbon item members the add-ins' menus read.
namespace Autodesk.Revit.UI
{
    public abstract partial class RibbonItem
    {
        private object toolTipImage;

        public System.Windows.Media.ImageSource ToolTipImage
        {
            get => (System.Windows.Media.ImageSource)toolTipImage;
            set => toolTipImage = value;
        }
    }
}
