/*
 * Prism event with no payload; subscribers receive a parameterless callback.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class FreeToolRegistrationCancelledEvent : PubSubEvent
    {

    }
}
