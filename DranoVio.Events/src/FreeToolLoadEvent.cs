using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Published once the network licences are released; the dock then reloads its products.
    /// </summary>
    public class FreeToolLoadEvent : PubSubEvent
    {

    }
}
