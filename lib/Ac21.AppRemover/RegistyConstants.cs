namespace Ac21.AppRemover.Model
{
    /// <summary>
    /// Names of the registry keys under which the dock records installed tools:
    /// Software\{Owner}\{LauncherName}\Apps\{version}\{app guid}.
    /// </summary>
    public static class RegistyConstants
    {
        public static string Software = "Software";
        public static string Owner = "TOOLS 4 BIM";
        public static string LauncherName = "Dock";
        public static string Apps = "Apps";
        public static string CurrentRevitVersion = "2019";

        public static string PathToKeys => string.Join("\\", Software, Owner, LauncherName, Apps, CurrentRevitVersion);
    }
}
