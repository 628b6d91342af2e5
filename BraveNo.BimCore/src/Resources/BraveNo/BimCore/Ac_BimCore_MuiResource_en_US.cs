namespace BraveNo.BimCore.Resources.BraveNo.BimCore
{
    /// <summary>
    /// The English strings of the BimCore resource table.
    /// </summary>
    internal static class Ac_BimCore_MuiResource_en_US
    {
        private static readonly global::System.Globalization.CultureInfo Culture = new global::System.Globalization.CultureInfo("en-US");

        internal static string FilterCapabilityCheckBox => Ac_BimCore_MuiResource.ResourceManager.GetString("FilterCapabilityCheckBox", Culture);
    }
}
