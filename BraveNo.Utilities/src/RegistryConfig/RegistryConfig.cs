using Microsoft.Win32;

namespace BraveNo.Utilities
{
    /// <summary>
    /// Last-used values kept in the user's registry under Software\&lt;software&gt;.
    /// </summary>
    public static class RegistryConfig
    {
        public static string LoadLastValue(string software, string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\" + software))
            {
                return key?.GetValue(name)?.ToString() ?? defaultValue;
            }
        }

        public static void SaveLastValue(string software, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + software))
            {
                key.SetValue(name, value);
            }
        }
    }
}
