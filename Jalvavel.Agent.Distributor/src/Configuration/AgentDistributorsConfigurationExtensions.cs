/*
 * Implements the fluent distributor configuration chain. WithDistributor hands the caller's
 * function a commence phase. From there, discovery, then an optional named user, then completion
 * each wrap the internal phase returned by the step before, so settings pass forward through these
 * objects rather than through shared state. The function must return the
 * CompletedConfigurationPhase built at the end of the chain. Its Result is the embedded-licenses
 * phase handed back to the agent configuration.
 */
using System;
using Jalvavel.Agent.Configuration.Internal;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public static class AgentDistributorsConfigurationExtensions
    {
        public static IAgentEmbeddedLicensesConfigurationPhase WithDistributor(this IAgentDistributorsConfigurationPhase that, Func<IDistributorCommenceConfigurationPhase, IDistributorCompletedConfigurationPhase> distributor)
        {
            if (that == null) throw new ArgumentNullException("that");
            if (distributor == null) throw new ArgumentNullException("distributor");

            var commenceConfigurationPhase = new CommenceConfigurationPhase(that);

            var complete = distributor(commenceConfigurationPhase);

            // The cast holds only for results built by this chain's CompleteWithDefaults. Any
            // other IDistributorCompletedConfigurationPhase throws InvalidCastException, and a
            // null return from the function fails with NullReferenceException when Result is read.
            var final = ((CommenceConfigurationPhase.ConfigurationPhaseTail.CompletedConfigurationPhase)complete).Result;

            return final;
        }

        internal class CommenceConfigurationPhase : IDistributorCommenceConfigurationPhase, /*hide framework members*/IHideObjectMembers
        {
            private readonly IInternalDistributorsConfigurationPhase inner;

            internal CommenceConfigurationPhase(IAgentDistributorsConfigurationPhase phase)
            {
                // The public phase passed in must also implement
                // IInternalDistributorsConfigurationPhase, otherwise construction throws
                // InvalidCastException.
                inner = (IInternalDistributorsConfigurationPhase)phase;
            }

            IDistributorNamedUserConfigurationPhase IDistributorCommenceConfigurationPhase.WithDiscovery(Func<Uri> discover)
            {
                if (discover == null) throw new ArgumentNullException("discover");

                // The discovery function is recorded on the internal phase, and the phase returned
                // by that call, not the old one, carries the chain forward.
                var current = inner.WithDistributorBaseUri(discover);

                return new NamedUserConfigurationPhase(current);
            }

            /// <summary>
            /// Reached through DisableCheckout in the internal extensions. It records the disabling
            /// on the internal phase and wraps the result in a fresh commence phase, so
            /// WithDiscovery can still follow.
            /// </summary>
            internal IDistributorCommenceConfigurationPhase WithCheckoutDisabled()
            {
                var current = inner.DisableCheckout();

                var next = new CommenceConfigurationPhase(current);

                return next;
            }

            internal class NamedUserConfigurationPhase : IDistributorNamedUserConfigurationPhase, /*hide framework members*/IHideObjectMembers
            {
                private readonly IInternalDistributorsConfigurationPhase inner;

                internal NamedUserConfigurationPhase(IInternalDistributorsConfigurationPhase phase)
                {
                    inner = phase;
                }

                IDistributorConfigurationPhaseTail IDistributorNamedUserConfigurationPhase.WithNamedUser(Func<string> namedUser)
                {
                    if (namedUser == null) throw new ArgumentNullException("namedUser");

                    var current = inner.WithNamedUser(namedUser);

                    return new ConfigurationPhaseTail(current);
                }

                IDistributorCompletedConfigurationPhase IDistributorNamedUserConfigurationPhase.CompleteWithDefaults()
                {
                    // Calls the internal WithNamedUser with null directly, which bypasses the null
                    // check in the public WithNamedUser, so the chain completes with no named-user
                    // function.
                    return ((IDistributorConfigurationPhaseTail)new ConfigurationPhaseTail(inner.WithNamedUser(null))).CompleteWithDefaults();
                }
            }

            internal class ConfigurationPhaseTail : IDistributorConfigurationPhaseTail, /*hide framework members*/IHideObjectMembers
            {
                private readonly IAgentEmbeddedLicensesConfigurationPhase inner;

                internal ConfigurationPhaseTail(IAgentEmbeddedLicensesConfigurationPhase phase)
                {
                    inner = phase;
                }

                IDistributorCompletedConfigurationPhase IDistributorConfigurationPhaseTail.CompleteWithDefaults()
                {
                    return new CompletedConfigurationPhase(inner);
                }

                internal class CompletedConfigurationPhase : IDistributorCompletedConfigurationPhase, /*hide framework members*/IHideObjectMembers
                {
                    internal IAgentEmbeddedLicensesConfigurationPhase Result
                    {
                        get;
                        private set;
                    }

                    internal CompletedConfigurationPhase(IAgentEmbeddedLicensesConfigurationPhase phase)
                    {
                        Result = phase;
                    }
                }
            }
        }
    }
}
