using Prism.Events;

namespace DranoVio.Events
{
    public class ShowMessageEvent : PubSubEvent<ShowMessageEventArgs>
    {

    }

    /// <summary>
    /// Contains info about a message that needs to be shown to the user.
    /// </summary>
    public class ShowMessageEventArgs
    {
        /// <summary>
        /// The message that needs to be shown to the user.
        /// </summary>
        public string Message { get; set; }
    }
}
