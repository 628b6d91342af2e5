/*
 * Payload-less Prism event; Publish passes nothing on to its subscribers.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class StartTrialActivationEvent : PubSubEvent
    {

    }
}
