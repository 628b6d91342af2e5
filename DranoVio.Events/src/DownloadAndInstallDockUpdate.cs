/*
 * Payload-less Prism event; its type alone distinguishes it from other signals.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class DownloadAndInstallDockUpdate : PubSubEvent 
    {
    }
}
