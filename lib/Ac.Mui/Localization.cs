using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Ac.Mui
{
    /// <summary>
    /// Multilingual strings. Each assembly carries its own string tables: embedded .resx files whose
    /// manifest name ends in "MuiResource" (English in the neutral file, another language in the
    /// satellite "….MuiResource.&lt;two-letter code&gt;.resx"). A key is looked up in the tables of the
    /// given assembly, or of the calling one, in <see cref="Language"/> first and then in English; a key
    /// found nowhere gives the default value, or the key itself when the default is empty.
    /// </summary>
    public static class Localization
    {
        private const string TableSuffix = "MuiResource.resources";
        private static readonly Dictionary<Assembly, ResourceManager[]> Tables = new Dictionary<Assembly, ResourceManager[]>();
        private static string _language = "en";

        /// <summary>
        /// Two-letter code of the language strings are looked up in first.
        /// </summary>
        public static string Language
        {
            get { return _language; }
            set { _language = value; }
        }

        /// <summary>
        /// When set, every lookup gives the key itself, so a window shows which key each text comes from.
        /// </summary>
        public static bool DebugMode { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string key)
        {
            return GetString(Assembly.GetCallingAssembly(), key, "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetString(string key, string defaultValue)
        {
            return GetString(Assembly.GetCallingAssembly(), key, defaultValue);
        }

        public static string GetString(Assembly assembly, string key, string defaultValue)
        {
            string text = Find(assembly, key);
            if (text != null)
                return text;
            return string.IsNullOrEmpty(defaultValue) ? key : defaultValue;
        }

        /// <summary>
        /// Sets the text of the control and of every control inside it whose name is a key of the
        /// calling assembly's tables; other controls keep their text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetControlsText(Control control)
        {
            SetControlsText(Assembly.GetCallingAssembly(), control);
        }

        private static void SetControlsText(Assembly assembly, Control control)
        {
            string text = Find(assembly, control.Name);
            if (text != null)
                control.Text = text;
            foreach (Control child in control.Controls)
                SetControlsText(assembly, child);
        }

        private static string Find(Assembly assembly, string key)
        {
            if (DebugMode)
                return key;
            if (assembly == null || string.IsNullOrEmpty(key))
                return null;
            CultureInfo culture;
            try
            {
                culture = CultureInfo.GetCultureInfo(Language ?? "");
            }
            catch (CultureNotFoundException)
            {
                culture = CultureInfo.InvariantCulture;
            }
            foreach (ResourceManager table in TablesOf(assembly))
            {
                string text = table.GetString(key, culture);
                if (text != null)
                    return text;
            }
            return null;
        }

        private static ResourceManager[] TablesOf(Assembly assembly)
        {
            lock (Tables)
            {
                ResourceManager[] tables;
                if (!Tables.TryGetValue(assembly, out tables))
                {
                    string[] names;
                    try
                    {
                        names = assembly.GetManifestResourceNames();
                    }
                    catch (NotSupportedException)
                    {
                        names = new string[0];
                    }
                    tables = names.Where(n => n.EndsWith(TableSuffix, StringComparison.Ordinal))
                        .OrderBy(n => n, StringComparer.Ordinal)
                        .Select(n => new ResourceManager(n.Substring(0, n.Length - ".resources".Length), assembly))
                        .ToArray();
                    Tables[assembly] = tables;
                }
                return tables;
            }
        }
    }
}
