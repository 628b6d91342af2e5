using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Progress is reported per product, so one subscriber can follow several downloads by name.
    /// </summary>
    public class DownloadProgressChangedEvent : PubSubEvent<DownloadProgressChangedEventArgs>
    {
    }

    public class DownloadProgressChangedEventArgs
    {
        /// <summary>
        /// The new progress value.
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// The name of the product currently being downloaded.
        /// </summary>
        public string ProductName { get; set; }
    }
}
