/*
 * Prism event whose args report a trial's outcome as one of two enum values.
 */
using Prism.Events;

namespace DranoVio.Events
{
    public class TrialCompleteEvent : PubSubEvent<TrialCompleteEventArgs>
    {
    }

    public class TrialCompleteEventArgs
    {
        /// <summary>
        /// When never set, this holds CompletedWithConfirmation, the enum's zero value.
        /// </summary>
        public TrialCompletionStatus CompletionStatus { get; set; }
    }
    public enum TrialCompletionStatus
    {
        CompletedWithConfirmation,
        Cancelled
    }
}
