/*
 * Lists the checkouts available now and reports the current one, if any, through the try pattern.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Distributor
{
    public interface ICheckoutContext : /*hide framework members*/IHideObjectMembers
    {
        IAvailableCheckout[] AvailableNow();

        bool TryGetCurrent(out ICheckout checkout);
    }
}
