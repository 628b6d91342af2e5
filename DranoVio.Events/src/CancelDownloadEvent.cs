/*
 * Payload-less Prism event; Publish takes no arguments and subscribers receive none.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class CancelDownloadEvent : PubSubEvent
    {
        
    }
}
