using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ac.Mui;

namespace BraveNo.Revit.Extentions.Common.Controls.Modify2.SideBar
{
    /// <summary>
    /// Legend of the grid's cell colours: a swatch and caption per colour, in a row.
    /// </summary>
    public class ColorsLegendBase : UserControl
    {
        public FlowLayoutPanel flowLayoutPanelColorValues = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = false };
        private readonly ToolTip _toolTip = new ToolTip();

        public ColorsLegendBase()
        {
            Controls.Add(flowLayoutPanelColorValues);
            AutoSize = true;
        }

        /// <summary>
        /// The grid's own colours: editable, read-only and no parameter.
        /// </summary>
        public void InitializeDefaultColors()
        {
            InitializeAdditionalColors(new List<ColorValue>
            {
                new ColorValue(GlobalColorValues.Color_instanceParameter, Localization.GetString("globalCaptionEditable"), ""),
                new ColorValue(GlobalColorValues.Color_readOnlyValue, Localization.GetString("globalCaptionReadOnly"), ""),
                new ColorValue(GlobalColorValues.Color_noParameter, Localization.GetString("globalCaptionNoParameter"), "")
            });
        }

        public void InitializeAdditionalColors(List<ColorValue> colorValues)
        {
            foreach (var colorValue in colorValues ?? new List<ColorValue>())
            {
                var label = new Label
                {
                    Text = colorValue.Caption,
                    BackColor = colorValue.Color,
                    AutoSize = true,
                    BorderStyle = BorderStyle.FixedSingle,
                    Padding = new Padding(3),
                    Margin = new Padding(3)
                };
                if (!string.IsNullOrEmpty(colorValue.ToolTip))
                    _toolTip.SetToolTip(label, colorValue.ToolTip);
                flowLayoutPanelColorValues.Controls.Add(label);
            }
        }
    }
}
