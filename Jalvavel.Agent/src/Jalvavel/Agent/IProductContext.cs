namespace Jalvavel.Agent
{
    using System;
    using Jalvavel.Agent.Activation;
    using Jalvavel.Agent.Configuration.Product;
    using Jalvavel.Agent.Internal;
    using Jalvavel.Agent.Licensing;
    using Jalvavel.Agent.Storage;

    /// <summary>
    /// A proxy context mapping object to the authoritative IAgentContext.
    /// </summary>
    public interface IProductContext : IHideObjectMembers
    {
        /// <summary>
        /// Gets the product name.
        /// </summary>
        /// <value>The product name.</value>
        string ProductName { get; }

        /// <summary>
        /// Gets the product version.
        /// </summary>
        /// <value>The product version.</value>
        string ProductVersion { get; }

        /// <summary>
        /// Gets the activation API.
        /// </summary>
        IActivateLicenses Activation { get; }

        /// <summary>
        /// Gets the licensing API.
        /// </summary>
        IQueryLicenses Licenses { get; }

        /// <summary>
        /// Gets the licensing features API.
        /// </summary>
        /// <remarks>
        ///     Note that this property must be of type <see cref="IQueryFeatures"/> to maintain
        ///     backwards compatibility with the previous runtime interface.
        /// </remarks>
        [Obsolete("This property has been renamed. Please change your code to use the new name: LocalFeatures")]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        IQueryFeatures Features { get; }

        /// <summary>
        /// Gets the local licensing features API.
        /// </summary>
        IQueryLocalFeatures LocalFeatures { get; }

        /// <summary>
        /// Gets the stores API.
        /// </summary>
        IStoreLicenses Stores { get; }

        /// <summary>
        /// Composes the product configuration.
        /// </summary>
        /// <param name="composer">The composer method.</param>
        void Configure(Func<IProductCommenceConfigurationPhase, IProductCompletedConfigurationPhase> composer);
    }
}
