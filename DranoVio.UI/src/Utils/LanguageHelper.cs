/*
 * Picks the dock's UI language as a two-letter code. GetLanguagesArray reads the theme's
 * comma-separated language list, and GetAvailableLanguages keeps the Language enum values named in
 * it. GetDockLanguage then uses the saved dock setting only when it is among those values,
 * otherwise the theme's language, and "en" when both are empty.
 */
using System.Collections.Generic;
using System.Linq;
using DranoVio.Data.DataProviders;
using DranoVio.Themes;
using Ac21.Localization;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Mui;

namespace DranoVio.UI.Utils
{
    public class LanguageHelper
    {
        public static string GetDockLanguage()
        {

            var language = string.Empty;
            // Any exception while reading the theme or the saved settings is swallowed, leaving
            // language empty so the "en" fallback below applies.
            try
            {
                string themeLanguageTwoLetters = ThemeManager.GetValue(nameof(DockSettingsModel.LanguageTwoLetters));
                DockSettingsProvider dsp = DockSettingsProvider.ConstructRepository().Load();
                string languageTwoLetters = dsp?.DockSettings?.LanguageTwoLetters ?? string.Empty;

                var languages = GetLanguagesArray(out bool useMultiLanguageDock);
                var availableLanguages = new List<KeyValuePair<string, string>>();
                if (useMultiLanguageDock)
                {
                    availableLanguages = GetAvailableLanguages(languages);
                }

                // The saved code matches an enum name ignoring case; with no theme language list,
                // availableLanguages stays empty and the theme's language is always used.
                language = availableLanguages.Any(x => x.Key.Equals( languageTwoLetters ,System.StringComparison.OrdinalIgnoreCase))
                    ? languageTwoLetters 
                    : themeLanguageTwoLetters;


            }
            catch
            {
            }

            if (string.IsNullOrWhiteSpace(language))
            {
                language = "en";
            }

            return language;
        }

       /// <summary>
       /// Should be use when launching mui dock
       /// </summary>
        public static List<KeyValuePair<string, string>> GetAvailableLanguages(string[] languagesArray)
        {

            // Keeps enum order, not the order of languagesArray; names must match exactly, case
            // included, and array entries with no enum value are dropped.
            var enumLanguages = ((Language[])System.Enum.GetValues(typeof(Language)))
                .Select(t => new KeyValuePair<string, string>(t.ToString(), t.GetDisplayName())).ToList();

            return enumLanguages.Where(x => languagesArray.Contains(x.Key)).ToList();

        }

        public static string[] GetLanguagesArray(out bool useMultiLanguageDock)
        {
            string languagesCommaSeparated = ThemeManager.GetValue(nameof(ThemeOption.LanguagesCommaSeparated));
            // Empty entries are removed, so "a,,b" gives two entries; a null theme value gives a
            // null array and useMultiLanguageDock false.
            var languagesArray = languagesCommaSeparated?.Split(',')?.Where(x => !string.IsNullOrEmpty(x))?.ToArray();
            useMultiLanguageDock = languagesArray != null && languagesArray.Any();
            return languagesArray;

        }
    }
}
