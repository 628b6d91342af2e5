/*
 * Prism event with no payload, used purely as a signal.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class CloseLicenseBorrowingEvent : PubSubEvent
    {
    }
}
