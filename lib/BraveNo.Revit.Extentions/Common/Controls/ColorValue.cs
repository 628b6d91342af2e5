using System.Drawing;

namespace BraveNo.Revit.Extentions.Common.Controls
{
    /// <summary>
    /// One entry of a colour legend: the colour, its caption and tooltip.
    /// </summary>
    public class ColorValue
    {
        public ColorValue(Color color, string caption, string toolTip)
        {
            Color = color;
            Caption = caption;
            ToolTip = toolTip;
        }

        public Color Color { get; }
        public string Caption { get; }
        public string ToolTip { get; }
    }
}
