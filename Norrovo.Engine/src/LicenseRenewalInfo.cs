/*
 * Reports a renewal's revision number and grace period by invoking the delegate for each one on
 * every read, with nothing cached.
 */
using System;

#pragma warning disable 1591

public class LicenseRenewalInfo : Jalvavel.Agent.Licensing.ILicenseRenewal, Jalvavel.Agent.Internal.IHideObjectMembers {

    /// <summary>
    /// With LicenseDataClosure as the source, the grace period returned is never null.
    /// </summary>
    public LicenseRenewalInfo(Func<int> getRevisionNumber, Func<TimeSpan?> getGracePeriod)
    {
        revisionNumber = getRevisionNumber;
        gracePeriod = getGracePeriod;
    }

    System.Nullable<System.TimeSpan> Jalvavel.Agent.Licensing.ILicenseRenewal.GracePeriod
    {
        get {
            return gracePeriod();
        }
    }

    private readonly Func<int> revisionNumber;

    private readonly Func<TimeSpan?> gracePeriod;

    int Jalvavel.Agent.Licensing.ILicenseRenewal.RevisionNumber
    {
        get {
            return revisionNumber();
        }
    }

    System.Type Jalvavel.Agent.Internal.IHideObjectMembers.GetType()
    {
        return GetType();
    }
}
