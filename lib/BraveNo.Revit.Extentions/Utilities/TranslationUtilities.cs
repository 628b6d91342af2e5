using Ac.Mui;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Texts of Mui keys for messages and captions.
    /// </summary>
    public static class TranslationUtilities
    {
        public static string GetMessageText(string key) => Localization.GetString(key);

        public static string GetMultilanguageString(string key) => Localization.GetString(key);
    }
}
