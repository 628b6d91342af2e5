/*
 * A held checkout: the features it covers, the time it stays valid until, and Relinquish to give
 * it up.
 */
using System;
using System.Collections.Generic;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Distributor
{
    public interface ICheckout : /*hide framework members*/IHideObjectMembers
    {
        ISet<string> Features { get; }

        DateTime ValidUntil { get; }

        void Relinquish();
    }
}
