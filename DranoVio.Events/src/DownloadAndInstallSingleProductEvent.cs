/*
 * Prism event whose args identify one product by name and guid strings, plus a ProductModel and an
 * AppModel.
 */
using Ac21.T4RDock.Models;
using Prism.Events;

namespace DranoVio.Events
{
    public class DownloadAndInstallSingleProductEvent : PubSubEvent <DownloadAndInstallSingleProductEventArgs>
    {
    }

    public class DownloadAndInstallSingleProductEventArgs
    {
        public string ProductName { get; set; }
        public string ProductGuid { get; set; }
        /// <summary>
        /// Nothing here ties these properties together; each stays null unless set.
        /// </summary>
        public ProductModel ProductGroup { get; set; }
        public AppModel ProductFeature { get; set; }
    }
}
