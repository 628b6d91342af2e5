using System.Windows.Controls;

namespace BelvaTro.SmartBrowser.UI.Views.OptionsView.LibraryRepository
{
    /// <summary>
    /// Options sub-view (plain form).
    /// </summary>
    public partial class StorageLocationView : UserControl
    {
        public StorageLocationView()
        {
            InitializeComponent();
        }
    }
}
