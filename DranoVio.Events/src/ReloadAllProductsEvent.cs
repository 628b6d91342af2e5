using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Defined in StopDownloadEvent.cs but the type is ReloadAllProductsEvent; subscribe by type
    /// name.
    /// </summary>
    public class ReloadAllProductsEvent : PubSubEvent
    {

    }
}
