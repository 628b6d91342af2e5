/*
 * Code-behind for a XAML view, whose constructor only builds the layout declared in its markup.
 */
namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering.SortMarkConfiguration.Views
{
    public partial class NumberingPartSelectionView
    {
        /// <summary>
        /// Инициализирует компонент NumberingPartSelectionView.xaml
        /// </summary>
        public NumberingPartSelectionView()
        {
            // Named elements from the markup are unset until this call runs.
            InitializeComponent();
        }
    }
}
