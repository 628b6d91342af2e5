using System;
using System.Windows.Controls;

namespace BelvaTro.SmartBrowser.UI.Views.OptionsView
{
    /// <summary>
    /// Interaction logic for OptionsMainView.xaml
    /// </summary>
    public partial class OptionsMainView : UserControl
    {
        /// <summary>
        /// Instance of the the options main view
        /// </summary>
        public OptionsMainView()
        {
            // Any failure in InitializeComponent is swallowed, so the control can be left partly
            // built with no error shown.
            try
            {
                InitializeComponent();
            }
            catch (Exception) { }
        }
    }
}
