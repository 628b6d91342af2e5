using Prism.Events;

namespace DranoVio.Events
{
    public class ReloadLicenseListEvent : PubSubEvent
    {
        // This object is defined only to trigger a load when needed, no need for custom event args.
    }
}
