using Prism.Events;

namespace DranoVio.Events
{
    public class ErrorOccuredEvent : PubSubEvent<ErrorOccuredEventArgs>
    {
    }

    /// <summary>
    /// Contains info about an error that occured in a ViewModel.
    /// </summary>
    public class ErrorOccuredEventArgs
    {
        /// <summary>
        /// A user-readable message describing the error that occured.
        /// </summary>
        public string Message { get; set; }
    }
}
