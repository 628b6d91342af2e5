using System;
using System.Windows.Controls;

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

    }
}
