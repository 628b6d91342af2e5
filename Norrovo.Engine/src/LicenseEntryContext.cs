/*
 * Pairs a LicenseEntry with a factory that produces an untyped value.
 */
using System;

#pragma warning disable 1591

public class LicenseEntryContext
{
    public System.Func<object> valueFactory;

    public LicenseEntry entry;

    public LicenseEntryContext()
    {
    }
}
