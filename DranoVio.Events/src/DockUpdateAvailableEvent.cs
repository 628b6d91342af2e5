/*
 * Prism event carrying no data; subscribers receive a parameterless callback.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class DockUpdateAvailableEvent : PubSubEvent
    {

    }
}
