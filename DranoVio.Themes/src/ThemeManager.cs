/*
 * Keeps a fixed set of Theme objects, each naming a XAML resource dictionary in this assembly, and
 * a selected theme whose dictionary answers key lookups. Each dictionary is loaded once with
 * Application.LoadComponent and cached by theme name in LoadedThemes; the getters read keys from
 * the selected theme's dictionary and fall back to defaults such as "ZALTEZA" or "" when a key is
 * missing or loading fails. ApplyTheme merges a theme's dictionary into the resources of the
 * application or of one element. CurrentThemes remembers which dictionary went into each target,
 * so the next apply removes it first. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace DranoVio.Themes
{
    public static class ThemeManager
    {

        #region Available themes
        /// <summary>
        /// Each Theme pairs a name, which is its cache key, with a relative pack URI to a
        /// VendorInfo.xaml inside this assembly.
        /// </summary>
        public static Theme DALDANEX =
            new Theme("DALDANEX theme", new Uri("/DranoVio.Themes;component/DALDANEX/VendorInfo.xaml",
                UriKind.Relative));
        public static Theme ZALTEZA =
           new Theme("ZALTEZA theme", new Uri("/DranoVio.Themes;component/ZALTEZA/VendorInfo.xaml",
               UriKind.Relative));
        public static Theme ZALTEZACzech =
          new Theme("ZALTEZACzech theme", new Uri("/DranoVio.Themes;component/ZALTEZACzech/VendorInfo.xaml",
              UriKind.Relative));

        public static Theme AGAFR =
       new Theme("AGAFR theme", new Uri("/DranoVio.Themes;component/AGAFR/VendorInfo.xaml",
           UriKind.Relative));

        public static Theme IXSATO =
      new Theme("IXSATO theme", new Uri("/DranoVio.Themes;component/IXSATO/VendorInfo.xaml",
          UriKind.Relative));

        public static Theme IxsatoBeLx =
      new Theme("IxsatoBeLx theme", new Uri("/DranoVio.Themes;component/IxsatoBeLx/VendorInfo.xaml",
          UriKind.Relative));

        public static Theme IxsatoCz =
      new Theme("IxsatoCz theme", new Uri("/DranoVio.Themes;component/IxsatoCz/VendorInfo.xaml",
          UriKind.Relative));

        public static Theme IxsatoFi =
      new Theme("IxsatoFi theme", new Uri("/DranoVio.Themes;component/IxsatoFi/VendorInfo.xaml",
          UriKind.Relative));

        public static Theme IxsatoHu =
      new Theme("IxsatoHU theme", new Uri("/DranoVio.Themes;component/IxsatoHu/VendorInfo.xaml",
          UriKind.Relative));

        public static Theme IxsatoPL =
      new Theme("IxsatoPL theme", new Uri("/DranoVio.Themes;component/IxsatoPL/VendorInfo.xaml",
          UriKind.Relative));

        public static Theme IxsatoExternal =
     new Theme("IxsatoExternal theme", new Uri("/DranoVio.Themes;component/IxsatoExternal/VendorInfo.xaml",
         UriKind.Relative));

        public static Theme SYMEZA =
        new Theme("SYMEZA theme", new Uri("/DranoVio.Themes;component/SYMEZA/VendorInfo.xaml",
            UriKind.Relative));

        public static Theme DALSARA =
        new Theme("DALSARA theme", new Uri("/DranoVio.Themes;component/DALSARA/VendorInfo.xaml",
            UriKind.Relative));

        public static Theme SELRABEX =
          new Theme("SELRABEX theme", new Uri("/DranoVio.Themes;component/SELRABEX/VendorInfo.xaml",
         UriKind.Relative));

        public static Theme TALMELIX =
          new Theme("TALMELIX theme", new Uri("/DranoVio.Themes;component/TALMELIX/VendorInfo.xaml",
             UriKind.Relative));

        public static Theme Reseller =
         new Theme("Reseller theme", new Uri("/DranoVio.Themes;component/Reseller/VendorInfo.xaml",
            UriKind.Relative));

        /// <summary>
        /// This theme points at the same XAML as ZALTEZA but has its own name. Because the cache
        /// is keyed by name, it loads its own separate dictionary.
        /// </summary>
        public static Theme ZALTEZAProgramFiles = new Theme("ZALTEZAProgramFiles theme", new Uri("/DranoVio.Themes;component/ZALTEZA/VendorInfo.xaml",
                UriKind.Relative));
        /// <summary>
        /// Static fields are initialized in textual order, so this array must stay below the theme
        /// fields; moved above them it would be filled with nulls. It holds all 17 themes and is
        /// the starting value of AvailableThemes.
        /// </summary>
        public static IEnumerable<Theme> MyThemes =
                new[]
            {
                ZALTEZA,
                ZALTEZACzech, 
                AGAFR,
                IXSATO,
                IxsatoBeLx,
                IxsatoCz, 
                IxsatoFi,
                IxsatoHu,
                IxsatoPL,
                IxsatoExternal,
                DALDANEX,
                SYMEZA,
                DALSARA,
                SELRABEX,
                TALMELIX,
                Reseller,
                ZALTEZAProgramFiles
            };
        #endregion
        /// <summary>
        /// Holder of seleted theme. Initial value is IxsatoCz theme
        /// </summary>
        private static Theme _selectedTheme = IxsatoCz;

        /// <summary>
        /// Selected theme. Accepts values from AvailableThemes
        /// </summary>
        public static Theme SelectedTheme
        {
            get { return _selectedTheme; }
            // The setter does not check AvailableThemes and merges nothing into any resources; it
            // only changes which dictionary the getters read. With null, LoadTheme fails and the
            // getters return their defaults.
            set { _selectedTheme = value; }
        }

        private static ResourceDictionary SelectedThemeResources
        {
            // Each access goes through LoadTheme, so the first read of a theme loads its XAML and
            // later reads use the cached dictionary.
            get { return LoadTheme(SelectedTheme); }
        }

        public static string VendorLogo
        {
            get
            {
                return GetVendorLogo();
            }
        }

    

        public static string GetVendorLogo()
        {
            string result = "";
            try
            {
                // A missing key gives null from the dictionary indexer, and calling ToString on it
                // throws, so the result stays empty.
                result = SelectedThemeResources["LogoResourceName"].ToString();
            }
            catch 
            {
 
            }
            return result;
        }

        public static string GetValue(string key)
        {
            try
            {
                // A missing key or a failed load returns "" rather than throwing.
                return SelectedThemeResources[key].ToString();
            }
            catch 
            {
 
            }
            return "";
        }

     

        public static string GetVendorValue()
        {
            string result = "ZALTEZA";
            try
            {
                // For example, a missing key, or a value of "" or "   ", leaves the result as
                // "ZALTEZA".
                string v= SelectedThemeResources["Vendor"].ToString();
                if (!string.IsNullOrWhiteSpace(v)) { result = v; }
            }
            catch
            {

            }
            return result;
        }

        public static string GetVendorSuiteName()
        {
            string result = "T4R Suite";
            try
            {
              // Checks the key first, so an absent key falls back to "T4R Suite" without going
              // through the exception path.
              if( SelectedThemeResources.Contains("VendorSuiteName"))
                {
                    string v = SelectedThemeResources["VendorSuiteName"].ToString();
                    if (!string.IsNullOrWhiteSpace(v)) { result = v; }
                }
            
            }
            catch
            {

            }
            return result;
        }

        public static string GetSupportRequestUrl()
        {
            string result = "";
            try
            {
               // GetValue returns "" for a missing key, so the shared SupportRequestUrl below
               // becomes the fallback.
               result= GetValue("SupportRequest");
            }
            catch
            {
            }
            if(string.IsNullOrWhiteSpace(result))
            {
                result = AppStoreSourceConstants.SupportRequestUrl;
            }
            return result;
        }

        public static string GetContentURL()
        {
            string result = "";

            try
            {
                result = SelectedThemeResources["ContentTabURL"].ToString();
                // A missing key throws before this check, so the method returns ""; only a key
                // that is present but blank gets the fixed address.
                if (string.IsNullOrWhiteSpace(  result))
                {
                    result = "http://appstore.vendor.example/2014/Content/ContentTab.xml";
                }
            }
            catch
            {

            }

            return result;
        }
        internal static string GetGettingStartedLink()
        {
            string result ="";

            try
            {
                result = SelectedThemeResources["GettingStartedURL"].ToString();
                // As in GetContentURL, a missing key returns "" and only a blank value gets the
                // fixed address.
                if (string.IsNullOrWhiteSpace(result))
                {
                    result = "http://www.suite.example/";
                }
            }
            catch
            {

            }

            return result;
        }
        internal static string GetXPATH()
        {
            string result = "";

            try
            {
                result = SelectedThemeResources["RssNewsFeedXPATH"].ToString();
                // A missing key returns "", while a blank value becomes "//item", which selects
                // every item element in the feed.
                if (string.IsNullOrWhiteSpace(result))
                {
                    result = "//item";
                }
            }
            catch
            {

            }
            return result;
        }

        public static int GetValueInt(string key)
        {
                // A missing key makes GetValue return "", and int.Parse("") throws a
                // FormatException to the caller; nothing is caught here.
                return int.Parse(GetValue( key));
        }

        public static bool GetValueBoolean(string key)
        {
            try
            {
                // bool.Parse accepts "true" or "false" in any letter case; any other text, or a
                // missing key, gives false.
                return bool.Parse(SelectedThemeResources[key].ToString());
            }
            catch 
            {

            }
            return false;
        }
        /// <summary>
        /// Maps each target (the Application or a control) to the dictionary last merged into its
        /// resources, so it can be removed on the next apply.
        /// </summary>
        private static readonly
            IDictionary<DispatcherObject, ResourceDictionary> CurrentThemes =
            new Dictionary<DispatcherObject, ResourceDictionary>();
        /// <summary>
        /// Cache keyed by Theme.Name, not by URI, so two themes with different names load separate
        /// dictionaries even when their XAML is the same.
        /// </summary>
        private static readonly
            IDictionary<string, ResourceDictionary> LoadedThemes =
            new Dictionary<string, ResourceDictionary>();
      

      

        /// <summary>
        /// Applies theme to Application.Current. Do not use for personal applications. Useful for addins (eg. Autocad .NET plugins) 
        /// </summary>
        /// <param name="theme"></param>
        public static void ApplyTheme(Theme theme)
        {
            try
            {
                // An unknown theme, a null Application.Current or any failure while applying is
                // swallowed, so the resources are left as they were. A null AvailableThemes counts
                // as empty, which rejects every theme.
                if ((AvailableThemes ?? Enumerable.Empty<Theme>()).All(x => x != theme))
                    throw new ArgumentException("Unknown theme!");

                ApplyThemeImpl(Application.Current, Application.Current.Resources, theme);
            }
            catch
            { }
        }

        public static void ApplyTheme(FrameworkElement control, Theme theme)
        {
            // Unlike the overload above, this one lets the ArgumentException and any failure while
            // applying reach the caller.
            if ((AvailableThemes ?? Enumerable.Empty<Theme>()).All(x => x != theme))
                throw new ArgumentException("Unknown theme!");

            ApplyThemeImpl(control, control.Resources, theme);
        }

        private static void ApplyThemeImpl(DispatcherObject @object,
            ResourceDictionary resources, Theme theme)
        {
            // Remove current theme
            ResourceDictionary currentTheme;
            // Removes the previous theme before adding the new one; otherwise both would stay
            // merged, and for duplicate keys the dictionary added last would win.
            if (CurrentThemes.TryGetValue(@object, out currentTheme))
                resources.MergedDictionaries.Remove(currentTheme);

            // Apply new theme
            if (theme != null && theme.Uri != null)
            {
                // Load from cache or fresh one
                ResourceDictionary themeResource = LoadTheme(theme);
                // The "as" cast yields null when the XAML root is not a ResourceDictionary; in
                // that case nothing is merged and CurrentThemes is not updated.
                if (themeResource != null)
                {
                    // Add to application resources
                    resources.MergedDictionaries.Add(themeResource);

                    // Add to current themes dictionary
                    CurrentThemes[@object] = themeResource;
                }
            }
        }

        private static ResourceDictionary LoadTheme(Theme theme)
        {
            //If loaded theme already
            if (LoadedThemes.ContainsKey(theme.Name))
            {
                // A cached null is returned as well, so a theme whose XAML is not a
                // ResourceDictionary is never loaded again.
                return LoadedThemes[theme.Name];
            }

            //First load
            var res = (Application.LoadComponent(theme.Uri) as ResourceDictionary);
            // The entry is added only after LoadComponent returns, so a load that throws caches
            // nothing and the next call tries again.
            LoadedThemes.Add(theme.Name, res);
            return res;

        }

        /// <summary>
        /// Themes accepted by ApplyTheme.
        /// </summary>
        public static IEnumerable<Theme> AvailableThemes { get; set; } = MyThemes;

        internal static void ApplyCurrentTheme(FrameworkElement control)
        {

        }
    }
}
