/*
 * Pairs a string key with the LicenseStoreReader that uses it.
 */
#pragma warning disable 1591

public class LicenseStoreReaderContext {

    public string key;

    public LicenseStoreReader reader;

    public LicenseStoreReaderContext()
    {
    }
}
