/*
 * A checkout that can be taken, with its Id, its availability limit, and Acquire, which takes an
 * end time.
 */
using System;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Distributor
{
    public interface IAvailableCheckout : /*hide framework members*/IHideObjectMembers
    {
        DateTime AvailableUntil { get; }

        void Acquire(DateTime until);

        string Id { get; }
    }
}
