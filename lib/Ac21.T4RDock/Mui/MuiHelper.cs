namespace Ac21.T4RDock.Mui
{
    /// <summary>
    /// The dock's texts. No translation data ships with the dock, so every text is its default.
    /// </summary>
    public static class MuiHelper
    {
        public static string TranslateText(string key, string defaultText)
        {
            return defaultText;
        }
    }

    /// <summary>
    /// Created once at startup, before any translated text is built.
    /// </summary>
    public class MuiHack
    {
    }
}
