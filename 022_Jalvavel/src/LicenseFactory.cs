using System;

#pragma warning disable 1591

/// <summary>
/// Holds a deferred value factory.
/// </summary>
public class LicenseFactory
{
    public System.Func<object> valueFactory;

    public LicenseFactory()
    {
    }
}
