/*
 * XAML markup extension that looks up a localized string by key through Localization and appends
 * an optional postfix. Key and DefaultValue can be set as properties or through the two-argument
 * constructor; Postfix only as a property. ProvideValue runs when the XAML is loaded, so the text
 * stays fixed for that element.
 */
using System;
using System.Windows.Markup;
using Ac.Mui;

namespace BraveNo.Revit.CutOpeningPro.Services
{
    public class MuiTranslateExtension : MarkupExtension
    {

        private string _key;
        /// <summary>
        /// Key within masterresource dictionary
        /// </summary>
        [ConstructorArgument("key")]
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }


        [ConstructorArgument("defaultValue")]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
        string _defaultValue;

        string _postfix = "";
        [ConstructorArgument("postfix")]
        public string Postfix
        {
            get { return _postfix; }
            set { _postfix = value; }
        }


        public MuiTranslateExtension()
        {
        }

        public MuiTranslateExtension(string key, string defaultValue)
        {
            _key = key;
            _defaultValue = defaultValue;
        }
        /// <summary>
        /// Return string value from Master Resource dictionary file.
        /// </summary>
        /// <param string: serviceProvider></param>
        /// <returns string></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // With a DefaultValue, the two-argument GetString overload is used; otherwise only the
            // key is passed. Postfix starts as an empty string, so for example Postfix=":" appends
            // a colon to the translated text.
            if (_defaultValue != null)
            {
                return Localization.GetString(_key, _defaultValue) +_postfix;
            }
            else
            {
                return Localization.GetString(_key ) +_postfix;
            }
                

        }
    }
}
