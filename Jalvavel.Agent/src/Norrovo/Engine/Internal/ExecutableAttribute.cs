namespace Norrovo.Engine.Internal
{
    using System;

    /// <summary>
    /// Enumeration for code rule behavior.
    /// </summary>
    [Flags]
    public enum CodeRuleType
    {
        /// <summary>
        /// Method represents protected code included into the IR sequence.
        /// </summary>
        Include = 1,

        /// <summary>
        /// Method represents protected code excluded from the IR sequence.
        /// </summary>
        Exclude = 2
    }

    /// <summary>
    /// Attribute to indicate that a method represents a particular Feature within the product.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class InternalFeatureAttribute : Attribute
    {
        /// <summary>
        /// The value is exposed under the property name given by FEATURE_PROPERTY_NAME; renaming
        /// the property breaks that constant.
        /// </summary>
        private readonly string i_featureName;

        /// <summary>
        /// The name of the property used to reference the feature name of the method this attribute decorates.
        /// </summary>
        public const string FEATURE_PROPERTY_NAME = "FeatureName";

        /// <summary>
        /// The name of the property used to reference the code rule type of the method this attribute decorates.
        /// </summary>
        public const string CODE_RULE_TYPE_PROPERTY_NAME = "CodeRuleType";

        /// <summary>
        /// It is stored as text, not as the enum, and is read through CODE_RULE_TYPE_PROPERTY_NAME.
        /// </summary>
        private readonly string i_codeRuleType;

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalFeatureAttribute"/> class.
        /// </summary>
        public InternalFeatureAttribute()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InternalFeatureAttribute"/> class.
        /// </summary>
        /// <param name="featureName">The name of the feature that the member represents.</param>
        protected InternalFeatureAttribute(string featureName)
        {
            // The default rule is always Include, and it is stored as the enum's name text.
            i_codeRuleType = Norrovo.Engine.Internal.CodeRuleType.Include.ToString();
            i_featureName = featureName;
        }

        /// <summary>
        /// Creates an executable attribute for a code rule type.
        /// </summary>
        /// <param name="codeRuleType">The code rule type to use.</param>
        public InternalFeatureAttribute(CodeRuleType codeRuleType) : this()
        {
            // The chained constructor gives an empty feature name. Flag combinations are stored as
            // ToString text, for example "Include, Exclude".
            i_codeRuleType = codeRuleType.ToString();
        }

        /// <summary>
        /// Gets the custom name of the feature this method represents in the product.
        /// </summary>
        /// <value>The name of the feature.</value>
        public string FeatureName
        {
            get { return i_featureName; }
        }
        
        /// <summary>
        /// Gets the code rule type.
        /// </summary>
        /// <value>The code rule type.</value>
        public string CodeRuleType
        {
            get { return i_codeRuleType; }
        }
    }
}
