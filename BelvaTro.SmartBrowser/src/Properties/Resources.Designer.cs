namespace BelvaTro.SmartBrowser.Properties
{
    /// <summary>
    /// The dockable browser's menu images (blank: the images are not in the tree).
    /// </summary>
    internal class Resources
    {
        internal static global::System.Drawing.Bitmap icon_16x16_help => new global::System.Drawing.Bitmap(16, 16);

        internal static global::System.Drawing.Bitmap icon_16x16_about1 => new global::System.Drawing.Bitmap(16, 16);

        internal static global::System.Drawing.Bitmap Browser16 => new global::System.Drawing.Bitmap(16, 16);

        internal static global::System.Drawing.Bitmap SB_32x32 => new global::System.Drawing.Bitmap(32, 32);

        internal static global::System.Drawing.Bitmap SB_Hiden_32x32 => new global::System.Drawing.Bitmap(32, 32);

        internal static global::System.Drawing.Bitmap SB_Project_32x32 => new global::System.Drawing.Bitmap(32, 32);

        internal static global::System.Drawing.Bitmap RecommendedUpdate32 => new global::System.Drawing.Bitmap(32, 32);
    }
}
