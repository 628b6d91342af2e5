namespace Norrovo.ProtectionAttributes
{
    using System;
    using Norrovo.Engine.Internal;

    /// <summary>
    /// Undocumented.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ProtectAttribute : InternalFeatureAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProtectAttribute"/> class.
        /// </summary>
        public ProtectAttribute()
        {
        }
    }
}
