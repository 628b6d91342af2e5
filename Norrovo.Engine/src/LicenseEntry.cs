/*
 * Pairs an entry name with its untyped content.
 */
#pragma warning disable 1591

public class LicenseEntry
{
    public string name;

    public object content;

    public LicenseEntry()
    {
    }
}
