using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Signal-only; the activation view model reloads its own state when this arrives.
    /// </summary>
    public class RefreshActivationViewModelEvent : PubSubEvent
    {

    }
}
