#pragma warning disable 1591

/// <summary>
/// Holds per-instance objects and one static object shared by all instances.
/// </summary>
public class LicenseDataMatcher {

    public object primary;

    public object secondary;

    public static object sharedState;

    public LicenseDataMatcher()
    {
    }
}
