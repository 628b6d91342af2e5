/*
 * Payload-less Prism event; subscribers are handed no data when it fires.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class DeactivateEvent : PubSubEvent
    {
        
    }
}
