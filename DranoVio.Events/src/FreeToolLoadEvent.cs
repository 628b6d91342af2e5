using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// The type name differs from the file name; subscribers must use FreeToolLoadEvent.
    /// </summary>
    public class FreeToolLoadEvent : PubSubEvent
    {

    }
}
