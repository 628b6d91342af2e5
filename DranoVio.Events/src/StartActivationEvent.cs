/*
 * Payload-less Prism event; subscribers receive a callback with no arguments.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class StartActivationEvent : PubSubEvent
    {

    }
}
