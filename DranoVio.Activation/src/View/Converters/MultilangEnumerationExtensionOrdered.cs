/*
 * Gives XAML an array of EnumerationMember entries, one for each value of an enum type, each
 * paired with a display text and sorted by that text. The constructor fixes EnumType.
 * GetMultilanguageString produces the text for a single value, and ProvideValue runs it over
 * Enum.GetValues and orders the result.
 */
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Mui;
using BraveNo.Revit.Extentions.Common.Controls.Modify2MenuCommands.OrientationForm;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace DranoVio.Activation.View.Converters
{
    public class MultilangEnumerationExtensionOrdered : MarkupExtension
    {
        private Type _enumType;

        public MultilangEnumerationExtensionOrdered(Type enumType)
        {
            if (enumType == null) throw new ArgumentNullException("enumType");
            EnumType = enumType;
        }

        public Type EnumType
        {
            get { return _enumType; }
            private set
            {
                if (_enumType == value) return;

                // A nullable enum such as MyEnum? passes this check through its underlying type,
                // but the type stored is the one given.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;
                if (enumType.IsEnum == false) throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        public LocalizedAttributeType LocalizedAttribute { get; set; }

        public string GetMultilanguageString(object enumValue)
        {
            if (enumValue != null)
            {
                // The field is found by the value's name, so a combined flags value whose ToString
                // is "A, B" matches no field and gives an empty string. A null value also gives an
                // empty string.
                FieldInfo enumField = enumValue.GetType().GetField(enumValue.ToString());
                if (enumField != null)
                {
                    // Both branches read Ac21.MsiAppInstaller.LocalizedAttribute the same way.
                    // Each takes its Description when present and non-empty and the enum name
                    // otherwise, so the LocalizedAttribute setting does not change the text.
                    switch (LocalizedAttribute)
                    {
                        case LocalizedAttributeType.AcMsiAppInstaller:
                            {
                                var attributes = (Ac21.MsiAppInstaller.LocalizedAttribute[])enumField.GetCustomAttributes(typeof(Ac21.MsiAppInstaller.LocalizedAttribute), false);
                                return attributes.Length > 0 && !String.IsNullOrEmpty(attributes[0].Description) ? attributes[0].Description : enumValue.ToString();
                            }
                        default:
                            {
                                var descriptionAttributes = (Ac21.MsiAppInstaller.LocalizedAttribute[])enumField.GetCustomAttributes(typeof(Ac21.MsiAppInstaller.LocalizedAttribute), false);
                                return descriptionAttributes.Length > 0 && !String.IsNullOrEmpty(descriptionAttributes[0].Description) ? descriptionAttributes[0].Description : enumValue.ToString();
                            }
                    }
                }
            }

            return string.Empty;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Sorting is by description text, not by declared order. A value described as "Alpha"
            // comes before one described as "Beta", whatever their names.
            return (from object enumValue in Enum.GetValues(EnumType)
                    select new EnumerationMember
                    {
                        Description = GetMultilanguageString(enumValue),
                        Value = enumValue,
                    }).OrderBy(x => x.Description).ToArray();
        }
    }
}
