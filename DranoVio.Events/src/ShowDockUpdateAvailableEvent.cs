/*
 * Prism event carrying no data; Publish takes no arguments at all.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class ShowDockUpdateAvailableEvent : PubSubEvent
    {

    }
}
