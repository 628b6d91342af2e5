using Prism.Events;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Events
{
    /// <summary>
    /// The current configuration changed; the payload is the new one.
    /// </summary>
    public class RepositoryChangedEvent<T> : PubSubEvent<T>
    {
    }

    /// <summary>
    /// Save was asked for; the editor answers with RepositorySaveEvent and the edited item.
    /// </summary>
    public class RepositorySaveInvokedEvent : PubSubEvent
    {
    }

    public class RepositorySaveAsInvokedEvent : PubSubEvent
    {
    }

    public class RepositoryRenameInvokedEvent : PubSubEvent
    {
    }

    public class RepositorySaveEvent<T> : PubSubEvent<T>
    {
    }

    public class RepositorySaveAsEvent<T> : PubSubEvent<T>
    {
    }

    public class RepositoryRenameEvent<T> : PubSubEvent<T>
    {
    }
}
