/*
 * Prism event carrying no data; subscribers get a parameterless callback.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class StartupWindowLoadedEvent : PubSubEvent
    {

    }
}
