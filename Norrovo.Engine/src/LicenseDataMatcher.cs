/*
 * Decides whether license data matches a key by passing both to
 * PermutedExecutionServices.ExecuteMethod and unboxing the bool it returns.
 */
#pragma warning disable 1591

public class LicenseDataMatcher {

    /// <summary>
    /// FilterClosure in LicenseFeatureKeyExtractor calls this once per candidate, so it runs for
    /// every item that passes through that filter; a null or non-bool result throws while unboxing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool rko(cB2025_fensadex licenseData, object key)
    {
        return (bool)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "099cfb0dca8f4d039c1ba156d5c60756", "fensadex", new object[] { licenseData, key }, null, null);
    }

    public object primary;

    public object secondary;

    public static object sharedState;

    public LicenseDataMatcher()
    {
    }
}
