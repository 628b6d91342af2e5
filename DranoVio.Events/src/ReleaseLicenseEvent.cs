/*
 * Prism event with no payload; its type alone identifies the signal.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class ReleaseLicenseEvent : PubSubEvent
    {
    }
}
