using System.Reflection;
using System.Runtime.CompilerServices;

using Ac.Mui;

using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Texts of Mui keys and captions of enum members.
    /// </summary>
    public static class TranslationUtilities
    {
        /// <summary>
        /// The text of the key in the calling add-in's strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessageText(string key)
        {
            return Localization.GetString(Assembly.GetCallingAssembly(), key, key);
        }

        /// <summary>
        /// The caption of an enum member: its [Localized] key in the enum's assembly's strings, else
        /// the attribute's default text, else the member's name; "" for null.
        /// </summary>
        public static string GetMultilanguageString(object enumValue)
        {
            if (enumValue == null) return string.Empty;
            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            var attribute = field?.GetCustomAttribute<LocalizedAttribute>(false);
            if (attribute == null) return enumValue.ToString();
            return Localization.GetString(enumValue.GetType().Assembly, attribute.Key, attribute.DefaultText);
        }
    }
}
