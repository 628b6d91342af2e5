/// <summary>
/// Feature name constants.
/// </summary>
internal static class FeatureNames
{
    /// <summary>
    /// Default Feature for protection.
    /// </summary>
    public const string DefaultFeature = "Execute";
}

/// <summary>
/// Product Activation Service Fault Constants.
/// </summary>
internal static class ActivationServerMessages
{
    /// <summary>
    /// Fault Message for Maximum Activations Exceeded Exception.
    /// </summary>
    public const string MaxActivationsExceededMessage = "Maximum number of activations exceeded for the provided key.";

    /// <summary>
    /// Fault Message for Expired Exception.
    /// </summary>
    public const string LicenseExpiredMessage = "The License associated with the provided key has Expired.";

    /// <summary>
    /// Fault Message for Disabled Exception.
    /// </summary>
    public const string LicenseDisabledMessage = "The License associated with the provided key is Disabled.";
    
    /// <summary>
    /// Fault Message for Device Changed Exception.
    /// </summary>
    public const string DeviceChangedMessage = "The license associated with the provided key is a Single Machine License. Reactivations of this license are only permitted on the machine on which it was first activated.";

    /// <summary>
    /// Fault Message for Tags Changed Exception.
    /// </summary>
    public const string TagsChangedMessage = "The license being activated has unmatched Custom Tag constraints. Reactivations of this license are only permitted on matching machine environments.";

    /// <summary>
    /// Fault Message for Renewal Not Authorized Exception.
    /// </summary>
    public const string RenewalNotAuthorizedMessage = "The subscription license being renewed has not yet been authorized for renewal.";

    /// <summary>
    /// Fault Message for Invalid Version Exception.
    /// </summary>
    public const string InvalidVersionMessage = "The license being activated is not supported by this version of the runtime assemblies.";

    /// <summary>
    /// Fault Message for Product Id Mismatch Exception.
    /// </summary>
    public const string ProductIdMismatchMessage = "The License associated with the provided Activation Key is not for the expected product.";

    /// <summary>
    /// Fault Message for Linked + No Storage Exception.
    /// </summary>
    public const string LinkedNoStorageMessage = "The license being activated is of type Linked, but no compatible license stores have been detected.";
    
    /// <summary>
    /// Fault Message for Linked + Ambiguous Storage Exception.
    /// </summary>
    public const string LinkedAmbiguousStorageMessage = "The license being activated is of type Linked, but multiple compatible license stores have been detected, and as such it was not possible to select a matching store.";
    
    /// <summary>
    /// Fault Message for Distributor License Sent To Non Distributor Exception.
    /// </summary>
    public const string DistributorLicenseMessage = "The license associated with the provided key is for a Distributor license, but the request was not sent from a Distributor runtime.";
}
