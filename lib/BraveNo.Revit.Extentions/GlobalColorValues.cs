using System.Drawing;

namespace BraveNo.Revit.Extentions
{
    /// <summary>
    /// Cell and node colours of the grids.
    /// </summary>
    public static class GlobalColorValues
    {
        public static Color Color_instanceParameter = Color.White;
        public static Color Color_typeParameter = Color.FromArgb(255, 255, 224);
        public static Color Color_sharedParameter = Color.FromArgb(230, 255, 230);
        public static Color Color_readOnlyValue = Color.FromArgb(235, 235, 235);
        public static Color Color_noParameter = Color.FromArgb(200, 200, 200);
        public static Color Color_NotSchedulableField = Color.FromArgb(255, 228, 196);
        public static Color NotFilterableSchedulaleFieldColor = Color.FromArgb(255, 240, 200);
        public static Color GroupingParameter = Color.FromArgb(220, 235, 255);
        public static Color VirtualRowColor = Color.FromArgb(245, 245, 255);
        public static Color Changed = Color.FromArgb(255, 215, 0);
        public static Color ResultColor = Color.FromArgb(144, 238, 144);
        public static Color SoftBlue = Color.FromArgb(173, 216, 230);
        public static Color Red = Color.Red;
    }
}
