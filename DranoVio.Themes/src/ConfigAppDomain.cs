/*
 * Stores and reads string settings in named data slots of the current AppDomain, so any code
 * loaded into that domain can share them by key. Blank input to the setters is replaced by a
 * default, and every error from the AppDomain calls is swallowed. The parameterless
 * SetDockVendorDomainValue copies the vendor of ThemeManager's selected theme, so it should run
 * after the theme is selected.
 */
using System;

namespace DranoVio.Themes
{
    public class ConfigAppDomain
    {
        public static string SmartDockVendorPanelNameDomainKey = "SmartDockVendorPanelName";
        public static string DesiredLanguageDomainKey = "SmartDockDesiredLanguage";   
        public static string SmartDockVendorDomainKey = "SmartDockVendorDomainValue";   

        /// <summary>
        /// Any exception is swallowed, so a failed store leaves the slot with whatever it held
        /// before.
        /// </summary>
        public static void SetValue(string code, string value)
        {
            try
            {
                AppDomain.CurrentDomain.SetData(code, value);
            }
            catch { }
        }
        /// <summary>
        /// A slot that was never set returns null, which yields defaulValue; any other stored
        /// object is turned into text with ToString.
        /// </summary>
        public static string GetValue(string code, string defaulValue)
        {
            try
            {
               object val= AppDomain.CurrentDomain.GetData(code);
               if (val != null) { return val.ToString(); }
               return defaulValue;
            }
            catch { }
            return defaulValue;
        }

        public static void SetDesiredLanguage(string twoLetterIsoLanguage)
        {
            // Blank or whitespace input stores "en" instead.
            if (string.IsNullOrWhiteSpace(twoLetterIsoLanguage)) { twoLetterIsoLanguage = "en"; }
            SetValue(DesiredLanguageDomainKey, twoLetterIsoLanguage);
        }
        public static void SetSmartDockVendorPanelName(string panelName)
        {
            // Blank or whitespace input stores "TOOLS 4 BIM" instead.
            if (string.IsNullOrWhiteSpace(panelName)) { panelName = "TOOLS 4 BIM"; }
            SetValue(SmartDockVendorPanelNameDomainKey, panelName);
        }
       
        public static string GetDesiredLanguage(string defaultValue)
        {
            return GetValue(DesiredLanguageDomainKey, defaultValue);
        }


        public static void SetDockVendorDomainValue(string owner)
        {
            // Blank or whitespace input stores "ZALTEZA" instead.
            if (string.IsNullOrWhiteSpace(owner)) { owner = "ZALTEZA"; }
            SetValue(SmartDockVendorDomainKey, owner);
        }

        /// <summary>
        /// GetVendorValue already falls back to "ZALTEZA", so a theme without a vendor still
        /// stores a non-blank value.
        /// </summary>
        public static void SetDockVendorDomainValue()
        {
            try
            {
                // Reads the vendor of the theme selected at the moment of this call; a later theme
                // change does not update the slot.
                ConfigAppDomain.SetDockVendorDomainValue(ThemeManager.GetVendorValue());
            }
            catch { }
        }
    }
}
