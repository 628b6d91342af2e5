/*
 * Prism event whose args object carries a list of ProductModel items to subscribers.
 */
using Ac21.T4RDock.Models;
using Prism.Events;
using System.Collections.Generic;

namespace DranoVio.Events
{
    public class DownloadAndInstallMultipleProductsEvent : PubSubEvent <DownloadAndInstallMultipleProductsEventArgs>
    {
    }

    public class DownloadAndInstallMultipleProductsEventArgs
    {
        /// <summary>
        /// Defaults to null until the publisher assigns a list.
        /// </summary>
        public List<ProductModel> ProductsToInstall { get; set; }
    }
}
