namespace Ac21.T4RDock.Mui
{
    /// <summary>
    /// The dock's texts: the dock's own Mui table in the chosen language (Localization.Language),
    /// else the caller's default.
    /// </summary>
    public static class MuiHelper
    {
        public static string TranslateText(string key, string defaultText)
        {
            return Ac.Mui.Localization.GetString(typeof(MuiHelper).Assembly, key, defaultText);
        }
    }

    /// <summary>
    /// Created once at startup, before any translated text is built.
    /// </summary>
    public class MuiHack
    {
    }
}
