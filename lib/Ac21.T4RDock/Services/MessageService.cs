using System.Windows;

namespace Ac21.T4RDock.Services
{
    public class MessageService
    {
        public void ShowMessage(string message, string caption)
        {
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
