using System.Windows.Controls;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Views
{
    /// <summary>
    /// A configuration manager's bar (plain form): pick, save, save as, rename, delete.
    /// </summary>
    public partial class ManageRepositoriesHorizontalView : UserControl
    {
        public ManageRepositoriesHorizontalView()
        {
            InitializeComponent();
        }
    }
}
