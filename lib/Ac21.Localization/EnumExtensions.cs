using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Ac21.Localization
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The Display name of the enum member, else the member's name.
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
        }
    }
}
