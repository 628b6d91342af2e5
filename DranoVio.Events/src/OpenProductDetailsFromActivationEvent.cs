using Ac21.T4RDock.Models;
using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Opens a product's page from a licence list (a licence's Details).
    /// </summary>
    public class OpenProductDetailsFromActivationEvent : PubSubEvent<OpenProductDetailsFromActivationEventArgs>
    {

    }

    public class OpenProductDetailsFromActivationEventArgs
    {
        public ProductModel Product { get; set; }
        /// <summary>
        /// The license chosen during activation, passed so the details view need not look it up
        /// again.
        /// </summary>
        public LicenseListItemModel License { get; set; }
    }
}
