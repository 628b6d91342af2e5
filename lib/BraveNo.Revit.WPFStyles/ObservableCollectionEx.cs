using System.Collections.ObjectModel;

namespace BraveNo.Revit.WPFStyles.ObservableCollections
{
    /// <summary>
    /// The observable collection the configuration trees hold their nodes and pages in.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
    }
}
