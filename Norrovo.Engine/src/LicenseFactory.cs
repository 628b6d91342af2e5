/*
 * Turns a LicenseEntry into an ILicense by handing the entry to
 * PermutedExecutionServices.ExecuteMethod and casting the result.
 */
using System;

#pragma warning disable 1591

public class LicenseFactory
{
    /// <summary>
    /// Passed as a method group to Select in CoreLicensingServices.LicenseListClosure, so each
    /// enumerated entry makes its own call here; a result that is not an ILicense throws
    /// InvalidCastException.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Jalvavel.Agent.Licensing.ILicense ood(LicenseEntry entry)
    {
        return (Jalvavel.Agent.Licensing.ILicense)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "9d09f80f9d4342ae968e2fd40d103f24", "fensadex", new object[] { entry }, null, null);
    }

    public System.Func<object> valueFactory;

    public LicenseFactory()
    {
    }
}
