namespace Ac21.T4RDock.Models
{
    /// <summary>
    /// A product holds apps (Features); a product group holds products (Products); a catalogue
    /// entry of type Feature is an app that products list among their Features.
    /// </summary>
    public enum ProductType
    {
        Product,
        ProductGroup,
        Feature
    }

    public enum AppCommercialType
    {
        Commercial,
        Perpetual,
        Rent,
        Stand_alone,
        StandaloneFree,
        TrialVersion,
        DemoDev
    }

    /// <summary>
    /// Install state of an app in the store list.
    /// </summary>
    public enum AppStoreStatus
    {
        NotInstalled,
        Installed,
        NewVersionAvailable
    }

    /// <summary>
    /// Licence state of an app or product, also used as a licence's life cycle.
    /// </summary>
    public enum AppActivationStatus
    {
        Unknown,
        Trial,
        Subscription,
        Rental,
        Expired,
        OpenSource,
        Commercial,
        ActivatedTimeLimited,
        ActivatedUnlimited
    }

    public enum LicenseType
    {
        None,
        Floating,
        Network,
        SubscriptionNetwork,
        Perpetual
    }

    public enum TrialType
    {
        TrialForThirtyDays,
        PaidTrial,
        FreeTrial
    }
}
