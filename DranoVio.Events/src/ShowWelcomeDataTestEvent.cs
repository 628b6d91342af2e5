using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Asks for the welcome (intro) screen to be shown.
    /// </summary>
    public class ShowWelcomeDataTestEvent : PubSubEvent
    {
    }
}
