/*
 * Reads licenses from an IProductContext and maps each one into a LicenseItemModel carrying the
 * product's name and version. RetrieveAllLicenses and RetrieveAllLicenses1 run the same two
 * stages: a query and copy, then a pass that derives LicenseLifeCycle from the trial flag and the
 * subscription period tag. They differ only in asking for Valid() or All() licenses.
 * RetrieveEndedLicenses marks whatever is due for renewal as Expired. Failures are logged rather
 * than thrown, so callers may get an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ac21.T4RDock.Models;
using Jalvavel.Agent;
using Ac21.T4RDock.Services.Logger;

namespace DranoVio.Activation
{
    public class LicenseRepository
    {
        /// <summary>
        /// Counts only the licenses returned by Valid(). A null context raises
        /// NullReferenceException, which is not caught here.
        /// </summary>
        public static Int32 LicenseCount(IProductContext productContext)
        {
            var iProductContext = productContext as IProductContext;
            int return_count = iProductContext.Licenses.Valid().Count();
            
            return return_count;
        }
        
        public static List<LicenseItemModel> RetrieveAllLicenses(IProductContext productContext)
        {
            var licenses = new List<LicenseItemModel>();
            // ToList runs inside the try, so the assignment happens only if every license is read.
            // A failure part way leaves the list empty rather than partly filled.
            try
            {
                licenses = productContext.Licenses.Valid().Select(l => new LicenseItemModel
                {
                    ActivationKey = l.ActivationKey,
                    Tags = l.Tags,
                    ValidUntil = l.ValidUntil,
                    IsTrial = l.IsEvaluation,
                    IsSubscription = l.Advanced.IsSubscription,
                    Features = l.Advanced.AllFeatures().Select(f => f.Key),
                    ProductName = productContext.ProductName,
                    ProductVersion = productContext.ProductVersion

                }).ToList();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, and the method goes on with the empty list,
                // so the lifecycle pass below has nothing to do.
                LoggerInternal.WriteLine("Standalone licences read error", ex);
            }

            // The lifecycle pass has its own try, so the licenses already read are still returned
            // if one of them breaks it. Licenses after the failing one keep the LicenseLifeCycle
            // the model gave them.
            try
            {
                foreach (var license in licenses)
                {
                    var tags = license.Tags;
                    int days;
                    // A numeric subscription period under 60 days on a non-trial license gives
                    // Rental. Any other number gives Subscription. For example, "45" gives
                    // Rental and "90" gives Subscription. A missing or non-numeric tag leaves the
                    // state unchanged.
                    if(tags.Any(a => a.Key == "L:SubscriptionLicensePeriod") && Int32.TryParse(tags["L:SubscriptionLicensePeriod"], out days))
                    {
                        license.LicenseLifeCycle = (days < 60 && !license.IsTrial) ? AppActivationStatus.Rental : AppActivationStatus.Subscription;
                    }

                    // This runs after the period check, so a trial always ends up Trial whatever
                    // its tags say.
                    if (license.IsTrial)
                    {
                        license.LicenseLifeCycle = AppActivationStatus.Trial;
                    }
                    // Licenses that matched neither rule above fall back to Expired.
                    if (license.LicenseLifeCycle == AppActivationStatus.Unknown)
                    {
                        license.LicenseLifeCycle = AppActivationStatus.Expired;
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors here are logged the same way, and the models are still returned.
                LoggerInternal.WriteLine("Standalone licenses tags read error", ex);
            }
            return licenses;
        }
        
        /// <summary>
        /// Uses the same mapping and lifecycle rules as RetrieveAllLicenses, but over All() instead
        /// of Valid(), so licenses that Valid() leaves out are included too. For example, a
        /// non-trial license with no numeric period tag is marked Expired if its lifecycle is still
        /// Unknown.
        /// </summary>
        public static List<LicenseItemModel> RetrieveAllLicenses1(IProductContext productContext)
        {
            var licenses = new List<LicenseItemModel>();
            try
            {
                licenses = productContext.Licenses.All().Select(l => new LicenseItemModel
                {
                    ActivationKey = l.ActivationKey,
                    Tags = l.Tags,
                    ValidUntil = l.ValidUntil,
                    IsTrial = l.IsEvaluation,
                    IsSubscription = l.Advanced.IsSubscription,
                    Features = l.Advanced.AllFeatures().Select(f => f.Key),
                    ProductName = productContext.ProductName,
                    ProductVersion = productContext.ProductVersion

                }).ToList();
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Standalone licences read error", ex);
            }

            try
            {
                foreach (var license in licenses)
                {
                    var tags = license.Tags;
                    int days;
                    // A key that is present with a non-numeric value such as "monthly" fails
                    // TryParse and leaves the lifecycle unchanged, as in RetrieveAllLicenses.
                    if (tags.Any(a => a.Key == "L:SubscriptionLicensePeriod") && Int32.TryParse(tags["L:SubscriptionLicensePeriod"], out days))
                    {
                        license.LicenseLifeCycle = (days < 60 && !license.IsTrial) ? AppActivationStatus.Rental : AppActivationStatus.Subscription;
                    }

                    if (license.IsTrial)
                    {
                        license.LicenseLifeCycle = AppActivationStatus.Trial;
                    }
                    if (license.LicenseLifeCycle == AppActivationStatus.Unknown)
                    {
                        license.LicenseLifeCycle = AppActivationStatus.Expired;
                    }
                }

            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Standalone licenses tags read error", ex);
            }
            return licenses;
        }

        /// <summary>
        /// Lists licenses due for renewal now and marks every one Expired. Tags are not copied here.
        /// On failure the error is logged and the list built so far is returned, which is empty if
        /// the query itself failed.
        /// </summary>
        public static IEnumerable<LicenseItemModel> RetrieveEndedLicenses(IProductContext productContext)
        {
            var licenses = new List<LicenseItemModel>();
            try
            {
                licenses = productContext.Licenses.DueForRenewalNow().Select(l => new LicenseItemModel
                {
                    ActivationKey = l.ActivationKey,
                    ValidUntil = l.ValidUntil,
                    IsTrial = l.IsEvaluation,
                    IsSubscription = l.Advanced.IsSubscription,
                    Features = l.Advanced.AllFeatures().Select(f => f.Key),
                    ProductName = productContext.ProductName,
                    ProductVersion = productContext.ProductVersion

                }).ToList();

                foreach (var license in licenses)
                {
                    // Expired is set without any test, so a trial that is due for renewal is
                    // reported as Expired here, whereas RetrieveAllLicenses reports it as Trial.
                    license.LicenseLifeCycle = AppActivationStatus.Expired;
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine("Standalone ended licenses read error", ex);
                return licenses;
            }

            return licenses;
        }

    }
}
