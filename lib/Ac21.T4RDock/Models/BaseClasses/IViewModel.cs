using System.Windows.Threading;

namespace Ac21.T4RDock.Models.BaseClasses
{
    /// <summary>
    /// A view model the dock shows; the view gives it the dispatcher of its thread.
    /// </summary>
    public interface IViewModel
    {
        Dispatcher ParentDispatcher { get; set; }
    }
}
