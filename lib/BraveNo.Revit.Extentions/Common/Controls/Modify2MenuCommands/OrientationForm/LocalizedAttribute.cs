using System;

namespace BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm
{
    /// <summary>
    /// Mui key and default text of an enum member's caption (read by
    /// TranslationUtilities.GetMultilanguageString from the enum's own assembly).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizedAttribute : Attribute
    {
        public LocalizedAttribute(string key, string defaultText)
        {
            Key = key;
            DefaultText = defaultText;
        }

        public string Key { get; }

        public string DefaultText { get; }
    }
}
