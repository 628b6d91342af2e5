using System;

namespace BelvaTro.Revit.SmartBrowser
{
    /// <summary>
    /// The editions a package can install, named by its InstallationType parameter.
    /// </summary>
    public static class InstallationTypeManager
    {
        public enum InstallationType
        {
            FreeSmart,
            ProSimple,
            Power
        }

        /// <summary>
        /// The edition the value names (case aside); an unknown or missing value throws.
        /// </summary>
        public static InstallationType GetInstallationType(string value)
        {
            return (InstallationType)Enum.Parse(typeof(InstallationType), value.Trim(), true);
        }
    }
}
