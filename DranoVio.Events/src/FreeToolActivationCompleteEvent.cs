using Ac21.T4RDock.Models;
using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Published after a free tool activates; the payload says which tool it was.
    /// </summary>
    public class FreeToolActivationCompleteEvent : PubSubEvent<FreeToolActivationCompleteEventArgs>
    {
    }

    /// <summary>
    /// Custom event arguments to hold multiple properties of various types
    /// in a single object.
    /// </summary>
    public class FreeToolActivationCompleteEventArgs
    {
        /// <summary>
        /// Contains info about the Free Tool that has been activated.
        /// </summary>
        public ProductModel ActivatedFreeTool { get; set; }
    }
}
