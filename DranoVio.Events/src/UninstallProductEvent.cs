/*
 * Prism event whose args carry a single ProductModel; that property defaults to null.
 */
using Ac21.T4RDock.Models;
using Prism.Events;

namespace DranoVio.Events
{
    public class UninstallProductEvent : PubSubEvent<UninstallProductEventArgs>
    {

    }

    public class UninstallProductEventArgs
    {
        public ProductModel Product { get; set; }
    }
}
