using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Signal-only; the dock reloads its products, then its list of tools and its licence list.
    /// </summary>
    public class ReloadAllProductsEvent : PubSubEvent
    {

    }
}
