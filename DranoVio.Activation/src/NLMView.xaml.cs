using System;
using System.Windows;
using System.Windows.Controls;
using DranoVio.Activation.NLM;

namespace DranoVio.Activation
{
    /// <summary>
    /// Interaction logic for NLMView.xaml
    /// </summary>
    public partial class NLMView : UserControl
    {
        public NLMView()
        {
            // Any exception from InitializeComponent is swallowed, so construction never throws,
            // but the view may then be left without its content.
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// The network licences selected in the list are the view model's SelectedLicenses.
        /// </summary>
        private void NetworkLicenses_Loaded(object sender, RoutedEventArgs e)
        {
            var list = (ListView)sender;
            new ListViewSelectedLicenseListItemBehaviour { SelectedItems = ((NLMViewModel)list.DataContext).SelectedLicenses }.Attach(list);
        }
    }
}
