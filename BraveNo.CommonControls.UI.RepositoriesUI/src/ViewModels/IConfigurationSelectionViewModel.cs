using System;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.ViewModels
{
    /// <summary>
    /// A configuration choice dialog's view model, closed through CloseView.
    /// </summary>
    public interface IConfigurationSelectionViewModel<T>
    {
        event Action<bool> Close;
        void CloseView(bool result);
    }
}
