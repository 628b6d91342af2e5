/*
 * Prism event whose args name a pack by guid and by name, both plain strings.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class StartFreeToolActivationEvent : PubSubEvent<StartFreeToolActivationEventArgs>
    {
    }

    public class StartFreeToolActivationEventArgs
    {
        public string PackGuid { get; set; }
        public string PackName { get; set; }

    }
}
