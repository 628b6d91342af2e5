using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// Subscribers receive the args instance by reference, so changing it after publishing affects
    /// what later handlers see.
    /// </summary>
    public class AddToRecentlyUsedProductsEvent : PubSubEvent<AddToRecentlyUsedProductsEventArgs>
    {
    }

    /// <summary>
    /// Both members are plain strings with no checks here; either may be null or empty when
    /// published.
    /// </summary>
    public class AddToRecentlyUsedProductsEventArgs
    {
        /// <summary>
        /// The name of the product to add to the Recently Used collection.
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// Carried next to the name so subscribers can tell apart products that share a display
        /// name.
        /// </summary>
        public string ProductGuid { get; set; }
    }
}
