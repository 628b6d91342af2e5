using System.Drawing;

namespace BraveNo.Revit.Extentions.Common.Controls.Modify3
{
    /// <summary>
    /// How a tree node is drawn: text colour and weight.
    /// </summary>
    public class TreeViewNodeStyle
    {
        public Color TextColor { get; set; } = Color.Black;

        public bool Bold { get; set; }
    }
}
