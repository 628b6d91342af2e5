/*
 * A Prism publish-subscribe event that carries a selection-change payload of type T.
 */
using Prism.Events;

namespace BraveNo.BimCore.Events {
    public class SelectionChangedEvent<T>: PubSubEvent<T> { }
}
