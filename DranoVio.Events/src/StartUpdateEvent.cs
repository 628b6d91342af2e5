using Ac21.T4RDock.Models;
using Prism.Events;
using System.Collections.Generic;

namespace DranoVio.Events
{
    public class StartUpdateEvent : PubSubEvent<StartUpdateEventArgs>
    {
    }

    public class StartUpdateEventArgs
    {
        /// <summary>
        /// The product that needs to be updated to the latest version.
        /// </summary>
        public ProductModel ProductToUpdate { get; set; }

        /// <summary>
        /// A collection of products that need to updated. This is mutually exclusive with <see cref="ProductToUpdate"/>.
        /// If this property is not null, it means the caller wants to update multiple Products.
        /// </summary>
        public IEnumerable<ProductModel> ProductsToUpdate { get; set; }
    }
}
