/*
 * Prism event with no payload; subscribers get a plain callback.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class ActivationCancelledEvent :PubSubEvent
    {
        
    }
}
