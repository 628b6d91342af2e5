using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Signal-only; nothing publishes or subscribes to it.
    /// </summary>
    public class RefreshActivationViewModelEvent : PubSubEvent
    {

    }
}
