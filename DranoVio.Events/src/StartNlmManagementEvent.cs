/*
 * Prism event with no payload, serving only as a signal.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class StartNlmManagementEvent : PubSubEvent
    {
    }
}
