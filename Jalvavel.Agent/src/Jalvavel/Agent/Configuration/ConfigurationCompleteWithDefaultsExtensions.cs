using System;
using Jalvavel.Agent.Configuration.Internal;

namespace Jalvavel.Agent.Configuration {
    /// <summary>
    ///     Provides a set of extension methods which allow you to 'complete' configurations with default values.
    /// </summary>
    public static class ConfigurationCompleteWithDefaultsExtensions {
        /// <summary>
        ///     Complete this Hardware-Bound Storage configuration with product-suitable defaults (e.g. for TargetPlatform) and
        ///     override/allow the configuration to run.
        /// </summary>
        /// <param name="that">
        ///     An in-progress AgentContext configuration instance to complete configuration for and to allow to
        ///     Configure().
        /// </param>
        public static IAgentCompletedConfigurationPhase CompleteWithDefaults(this IAgentHardwareBoundStorageConfigurationPhase that) {
            // Each overload checks for null itself, because an extension method can be called on a
            // null receiver.
            if (that == null) throw new ArgumentNullException("that");
            return that.InternalCompleteWithDefaults();
        }

        /// <summary>
        ///     Complete this External Storage configuration with product-suitable defaults (e.g. for TargetPlatform) and
        ///     override/allow the configuration to run.
        /// </summary>
        /// <param name="that">
        ///     An in-progress AgentContext configuration instance to complete configuration for and to allow to
        ///     Configure().
        /// </param>
        public static IAgentCompletedConfigurationPhase CompleteWithDefaults(this IAgentExternalStorageConfigurationPhase that) {
            if (that == null) throw new ArgumentNullException("that");
            return that.InternalCompleteWithDefaults();
        }

        /// <summary>
        ///     Complete this Cloud Storage configuration with product-suitable defaults (e.g. for TargetPlatform) and
        ///     override/allow the configuration to run.
        /// </summary>
        /// <param name="that">
        ///     An in-progress AgentContext configuration instance to complete configuration for and to allow to
        ///     Configure().
        /// </param>
        public static IAgentCompletedConfigurationPhase CompleteWithDefaults(this IAgentCloudStorageConfigurationPhase that) {
            if (that == null) throw new ArgumentNullException("that");
            return that.InternalCompleteWithDefaults();
        }

        /// <summary>
        ///     Complete this Distributors configuration with product-suitable defaults (e.g. for TargetPlatform) and
        ///     override/allow the configuration to run.
        /// </summary>
        /// <param name="that">
        ///     An in-progress AgentContext configuration instance to complete configuration for and to allow to
        ///     Configure().
        /// </param>
        public static IAgentCompletedConfigurationPhase CompleteWithDefaults(this IAgentDistributorsConfigurationPhase that) {
            // Unlike the other overloads, this cast assumes every distributors phase also
            // implements the internal interface; any other implementation throws
            // InvalidCastException.
            if (that == null) throw new ArgumentNullException("that");
            return ((IInternalDistributorsConfigurationPhase) that).InternalCompleteWithDefaults();
        }

        /// <summary>
        ///     Complete this Embedded Licenses configuration with product-suitable defaults (e.g. for TargetPlatform) and
        ///     override/allow the configuration to run.
        /// </summary>
        /// <param name="that">
        ///     An in-progress AgentContext configuration instance to complete configuration for and to allow to
        ///     Configure().
        /// </param>
        public static IAgentCompletedConfigurationPhase CompleteWithDefaults(this IAgentEmbeddedLicensesConfigurationPhase that) {
            // All overloads end the same way: they complete the configuration with defaults so
            // that it can be passed to Configure().
            if (that == null) throw new ArgumentNullException("that");
            return that.InternalCompleteWithDefaults();
        }
    }
}
