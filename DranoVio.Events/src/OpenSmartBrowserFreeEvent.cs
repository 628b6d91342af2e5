/*
 * Payload-less Prism event; subscribers are handed nothing when it fires.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class OpenSmartBrowserFreeEvent : PubSubEvent
    {

    }
}
