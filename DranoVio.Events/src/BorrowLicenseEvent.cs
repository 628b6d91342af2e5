using Ac21.T4RDock.Models;
using Prism.Events;

namespace DranoVio.Events
{
    /// <summary>
    /// This event will request that the specified (not borrowed) license gets borrowed.
    /// </summary>
    public class BorrowLicenseEvent : PubSubEvent<BorrowLicenseEventArgs>
    {
    }
    /// <summary>
    /// ProductToBorrow may be null, since nothing here sets or checks it; handlers must guard for
    /// that.
    /// </summary>
    public class BorrowLicenseEventArgs
    {
        /// <summary>
        /// The product for which the license data would be borrowed.
        /// </summary>
        public ProductModel ProductToBorrow { get; set; }
        
        
    }
}
