/*
 * Distributed licensing state for a product. It offers checkout access, the current feature set,
 * and Acquire, whose selector picks features from an array of feature sets. FeaturesUpdated is
 * hidden from editor browsing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Distributor
{
    public interface IDistributedContext : /*hide framework members*/IHideObjectMembers
    {
        ICheckoutContext Checkout { get; }

        ISet<string> Features { get; }

        void Acquire(Func<ISet<string>[], IEnumerable<string>> selector);

        [EditorBrowsable(EditorBrowsableState.Never)]
        event EventHandler<EventArgs> FeaturesUpdated;
    }
}
