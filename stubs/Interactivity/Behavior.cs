// Stand-in for System.Windows.Interactivity (Blend SDK), which is not served: a behaviour attached
// to one WPF element.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// Adds behaviour to an element of type T: OnAttached runs once Attach has set AssociatedObject,
    /// OnDetaching before Detach clears it.
    /// </summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T)associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
