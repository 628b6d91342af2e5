using System;
using System.ComponentModel;
using System.Reflection;

using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using BraveNo.Revit.Extentions.Utilities;

namespace BraveNo.Revit.Extentions.Common.Enums
{
    public static class EnumHelper
    {
        /// <summary>
        /// The caption of an enum member: its [Localized] text, else its [Description], else its name.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field?.GetCustomAttribute<LocalizedAttribute>(false) == null)
            {
                var description = field?.GetCustomAttribute<DescriptionAttribute>(false);
                if (description != null)
                {
                    return description.Description;
                }
            }
            return TranslationUtilities.GetMultilanguageString(value);
        }
    }
}
