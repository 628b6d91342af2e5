/*
 * Reports a license's start and end dates by reading license data through a delegate on each
 * property access.
 */
using System;
using Jalvavel.Agent.Licensing;
using Jalvavel.Agent.Internal;

#pragma warning disable 1591

internal class LicensePeriodInfo : Jalvavel.Agent.Licensing.ILicensePeriod, IHideObjectMembers {

    public LicensePeriodInfo(Func<cB2025_fensadex> getLicenseData)
    {
        licenseData = getLicenseData;
    }

    System.DateTime Jalvavel.Agent.Licensing.ILicensePeriod.StartDate
    {
        get {
            // The kind is set to Local without converting the stored value.
            return DateTime.SpecifyKind(licenseData().dgz, DateTimeKind.Local);
        }
    }

    System.Nullable<System.DateTime> Jalvavel.Agent.Licensing.ILicensePeriod.EndDate
    {
            get {
                var endDate = licenseData().dgy.kej;
                // When vp2025_fensadex.yeu reports true for the stored date there is no end date
                // and null is returned.
                if (vp2025_fensadex.yeu(endDate)) {
                    return default(DateTime?);
                } else {
                    return DateTime.SpecifyKind(endDate, DateTimeKind.Local);
                }
            }
    }

    private readonly Func<cB2025_fensadex> licenseData;

    System.Type IHideObjectMembers.GetType()
    {
        return GetType();
    }
}
