namespace BelvaTro.SmartBrowser.Mui {
  using Ac.Mui;
  using System.Reflection;
 
  /// <summary>
  /// Lookups pass Assembly.GetExecutingAssembly(), so codes resolve against this assembly's
  /// language resources rather than the caller's; moving this class to another assembly changes
  /// which resources are read.
  /// </summary>
  public static class SmartBrowserMui {
    /// <summary>
    /// Gets string from the localisation dictionary with fall back options.
    /// Uses GetString method from multilingual interface library.
    /// </summary>
    /// <param name="mlCode">String code.</param>
    /// <param name="defaultValue">Default value if string not found (fall back).</param>
    /// <returns>String from the localisation dictionary with fall back options.</returns>
    public static string GetString(this string mlCode, string defaultValue = "") {
      /*
       * Returns localized message.
       * Usage:
       *   Editor.WriteMessage(SmartBrowserMui.GetString(string mlCode));
       *   Editor.WriteMessage(SmartBrowserMui.GetString(string mlCode, string defaultValue));
       */

      return Localization.GetString(Assembly.GetExecutingAssembly(), mlCode, defaultValue);
    }
  }

}
