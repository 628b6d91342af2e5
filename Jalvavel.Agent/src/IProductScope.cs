using System;
using Jalvavel.Agent.Activation;
using Jalvavel.Agent.Configuration.Product;
using Jalvavel.Agent.Internal.Contexts;
using Jalvavel.Agent.Internal.Contexts.Permutations;
using Jalvavel.Agent.Storage;

/// <summary>
/// Represents an instance of an Agent (stateful context where singletons are meaningful).
/// </summary>
internal interface IProductScope : IDisposable
{ 
    /// <summary>
    /// Normalizes the product Ids.
    /// </summary>
    /// <param name="productId">The product id.</param>
    /// <returns>An instance of an Agent Context that supports permutation-driven queries against the various licensing data.</returns>
    IPermutationContext GetPermutationContext(string productId);

    /// <summary>
    /// Gets the store resolver.
    /// </summary>
    /// <param name="productId">The product Id.</param>
    /// <returns>An instance of <see cref="IStoreLicenses" />.</returns>
    IStoreLicenses GetStores(Tuple<string, string> productId);

    /// <summary>
    /// Access the Activation concern.
    /// </summary>
    /// <param name="productId">The product id.</param>
    /// <returns>An instance of <see cref="IActivateLicenses" />.</returns>
    IActivateLicenses GetActivator(Tuple<string, string> productId);

    /// <summary>
    /// Access the licensing query concern.
    /// </summary>
    /// <param name="productIds">The product ids.</param>
    /// <returns>An instance of <see cref="LicenseQueries" />.</returns>
    LicenseQueries GetLicenses(Tuple<string, string> productIds);

    /// <summary>
    /// Obtains the anchor context for the running application.
    /// </summary>
    /// <returns>An instance of <see cref="IAnchorContext"/>.</returns>
    IAnchorContext GetAnchorContext();

    /// <summary>
    /// Customizes the product details.
    /// </summary>
    /// <param name="productId">The product id.</param>
    /// <param name="composer">The composer.</param>
    void Customize(Tuple<string, string> productId, Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase> composer);
}
