/*
 * Payload-less Prism event; subscribers receive a parameterless callback when published.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class ReloadAllAppsEvent : PubSubEvent
    {

    }
}
