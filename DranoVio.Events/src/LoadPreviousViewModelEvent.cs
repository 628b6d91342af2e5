/*
 * Prism event carrying no data, acting only as a signal.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class LoadPreviousViewModelEvent : PubSubEvent
    {

    }
}
