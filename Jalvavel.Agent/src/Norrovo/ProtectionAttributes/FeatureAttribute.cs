namespace Norrovo.ProtectionAttributes
{
    using System;
    using Norrovo.Engine.Internal;

    /// <summary>
    /// Attribute to indicate that a method represents a particular Feature within the product.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class FeatureAttribute : InternalFeatureAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureAttribute"/> class.
        /// </summary>
        public FeatureAttribute()
            : this(FeatureNames.DefaultFeature)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureAttribute"/> class.
        /// </summary>
        /// <param name="featureName">The name of the feature that the member represents.</param>
        public FeatureAttribute(string featureName)
            : base(featureName)
        {
        }
    }
}
