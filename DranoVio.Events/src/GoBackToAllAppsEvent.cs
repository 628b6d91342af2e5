/*
 * Payload-less Prism event; Publish takes no arguments and passes none on.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class GoBackToAllAppsEvent : PubSubEvent
    {

    }
}
