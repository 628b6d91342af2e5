/*
 * Payload-less Prism event; subscribers receive no arguments when it fires.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class UpdateDockSettingsEvent : PubSubEvent
    {
    }
}
