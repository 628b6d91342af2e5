/*
 * Fluent defaults for configuring product activation: each extension fills one phase of the
 * builder with a standard policy and returns the next phase. A single Default() call therefore
 * walks through tagging, then transmission (retry, endpoint scheme, attempt hook, proxy), then the
 * device label. The CompleteWithDefaults overloads chain into one another: each supplies the
 * missing policy for its own phase and calls the overload for the following phase, ending at a
 * completed phase. Every method except the two endpoint-selection ones rejects a null receiver up
 * front.
 */
namespace Jalvavel.Agent {
    using Jalvavel.Agent.Configuration.Product;
    using Jalvavel.Agent.Configuration.Product.Activation;
    using Jalvavel.Agent.Configuration.Product.Activation.Internal;

    public static class ProductActivationConfigurationDefaultExtensions {
        public static IProductConfigurationPhaseTail Default (
                this IProductActivationConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // Customize supplies the commencing phase b. The tagging default is applied first,
            // then the CompleteWithDefaults chain fills every remaining phase.
            return that.Customize(b => b.WithTaggingDefault().CompleteWithDefaults());
        }

        public static IProductActivationTransmissionConfigurationPhase WithTaggingDefault (
                this IProductActivationCommenceConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            return that.WithTagging(
                c => {
                    // Null state simply adds no tags; it is not an error.
                    if (c.State == null) {
                        return;
                    }

                    // State must be a sequence of string pairs. Any other non-null object, a plain
                    // string for example, fails this cast and throws the missing-state
                    // configuration exception.
                    var b = c.State as System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string,string>>;

                    if (b == null) {
                        throw ProductActivationConfigurationException.CreateMissingStateException();
                    }

                    // Each pair becomes one tag, in enumeration order; a key that appears twice is
                    // passed to AddTag twice.
                    foreach (var kvp in b) {
                        c.AddTag(kvp.Key, kvp.Value);
                    }
                });
        }

        public static IProductActivationDeviceLabelConfigurationPhase WithTransmissionDefault (
                this IProductActivationTransmissionConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // d is the transmission commence phase: the retry default goes first, then the rest of
            // transmission takes its defaults.
            return that.WithTransmission(d => d.WithRetryPolicyDefault().CompleteWithDefaults());
        }

        public static IProductActivationTransmissionEndpointConfigurationPhase WithRetryPolicyDefault (
                    this IProductActivationTransmissionCommenceConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // The policy ignores its first argument and allows a retry only while the second is
            // below 2. Values 0 and 1 give true; 2 and above give false.
            return that.WithRetryPolicy(
                (e, f) => {
                    return f < 2;
                });
        }

        public static IProductActivationTransmissionHooksConfigurationPhase WithEndpointSelectionPolicyDefault (
                this IProductActivationTransmissionEndpointConfigurationPhase that)
        {
            return ProductActivationTransmissionEndpointInternalExtensions.WithSchemePolicy(that,
                g => {
                    // For g = 0, 1, 2, 3, 4, 5 this yields https, https, http, https, https, http.
                    // A negative g leaves a remainder of 0, -1 or -2 in C#, never 2, so it always
                    // yields https.
                    if (g % 3 == 2) {
                        return System.Uri.UriSchemeHttp;
                    }

                    return System.Uri.UriSchemeHttps;
                });
        }

        public static IProductActivationTransmissionHooksConfigurationPhase WithEndpointSelectionPolicyHttpsOnly (
                    this IProductActivationTransmissionEndpointConfigurationPhase that)
        {
            // A constant policy: https whatever the argument.
            return ProductActivationTransmissionEndpointInternalExtensions.WithSchemePolicy(that, h => System.Uri.UriSchemeHttps);
        }

        public static IProductActivationDeviceLabelTailConfigurationPhase WithDeviceLabelPolicyDefault (
                this IProductActivationDeviceLabelConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // The label stays empty if reading MachineName raises a SecurityException; any other
            // exception still propagates.
            var deviceLabel = string.Empty;

            try {
                deviceLabel = System.Environment.MachineName;
            }
            catch (System.Security.SecurityException) {
            }

            // The machine name is read once, when the policy is configured. The lambda captures
            // that value and does not read it again on each use.
            return that.WithDeviceLabelPolicy(i => i.SetDeviceLabel(deviceLabel));
        }
    }

    public static class ProductActivationConfigurationCompleteWithDefaultsExtensions {
        public static IProductActivationTransmissionCompletedConfigurationPhase CompleteWithDefaults (
                this IProductActivationTransmissionEndpointConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            return that.WithEndpointSelectionPolicyDefault().CompleteWithDefaults();
        }

        public static IProductActivationTransmissionCompletedConfigurationPhase CompleteWithDefaults (
                this IProductActivationTransmissionHooksConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // The attempt hook default does nothing.
            return that.BeforeEachAttempt(j => { }).CompleteWithDefaults();
        }

        public static IProductActivationTransmissionCompletedConfigurationPhase CompleteWithDefaults (
                this IProductActivationTransmissionProxyConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // The proxy policy returns null for every input.
            return that.WithProxyConfigurationPolicy(k => null).CompleteWithDefaults();
        }

        public static IProductActivationCompletedConfigurationPhase CompleteWithDefaults (
                this IProductActivationTransmissionConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            // The order is forced by the types: each step returns the phase the next call needs,
            // so transmission must come before the device label.
            return that.WithTransmissionDefault()
                        .WithDeviceLabelPolicyDefault()
                        .CompleteWithDefaults();
        }

        public static IProductActivationCompletedConfigurationPhase CompleteWithDefaults (
                this IProductActivationDeviceLabelConfigurationPhase that)
        {
            if (that == null) {
                throw new System.ArgumentNullException("that");
            }

            return that.WithDeviceLabelPolicyDefault().CompleteWithDefaults();
        }
    }
}
