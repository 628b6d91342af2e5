using System.Windows;
using System.Windows.Controls;
using DranoVio.UI.ViewModels;

namespace DranoVio.UI.TemplateSelectors;


/// <summary>
/// Template selector for modal content window.
/// </summary>
public class ModalContentTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Gets or sets the template for a message shown after successful installation.
    /// </summary>
    public DataTemplate MessageAfterInstallationComplete { get; set; }

    /// <summary>
    /// Gets or sets the template for the application download progress UI within the modal.
    /// </summary>
    public DataTemplate AppDownloadProgress { get; set; }

    /// <summary>
    /// Gets or sets the template for a server waiting message.
    /// </summary>
    public DataTemplate AwaitForServer { get; set; }

    /// <summary>
    /// Gets or sets the template for a Yes/No message.
    /// </summary>
    public DataTemplate YesNoMessage { get; set; }

    /// <summary>
    /// Gets or sets the template for the download progress bar.
    /// </summary>
    public DataTemplate DownloadProgressBar { get; set; }

    /// <summary>
    /// Gets or sets the template for the standard system notification dialog.
    /// </summary>
    public DataTemplate SystemNotification { get; set; }

    /// <summary>
    /// Gets or sets the template for UpdateDockMessage Notification.
    /// </summary>
    public DataTemplate UpdateDockMessage { get; set; }

    /// <summary>
    /// Gets or sets the template for Disable All Notification.
    /// </summary>
    public DataTemplate DisableAllNotication { get; set; }

    /// <summary>
    /// Gets or sets the template for LoadingIntroScreen Notification.
    /// </summary>
    public DataTemplate LoadingIntroScreen { get; set; }

    /// <summary>
    /// Gets or sets the template for DeactivationMessage Notification.
    /// </summary>
    public DataTemplate DeactivationMessage { get; set; }

    /// <summary>
    /// Gets or sets the template for SuccessfullUpdateMessage Notification.
    /// </summary>
    public DataTemplate SuccessfullUpdate { get; set; }

    /// <summary>
    /// Selects the appropriate template based on the window type.
    /// </summary>
    /// <param name="item">The data item being rendered and deciding which template to use.</param>
    /// <param name="container">The parent UI container.</param>
    /// <returns>Selected data template according to the type of modal window.</returns>
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        // Any exception thrown during selection is swallowed and the method returns null.
        try
        {
            // A null item, or an item that is not a ModalContentViewModel, skips the switch and
            // gets null.
            if (item != null && item is ModalContentViewModel content)
            {
                switch (content.WindowType)
                {
                    // The enum name differs from the template property name here: MessageBox maps
                    // to SystemNotification.
                    case ModalContentWindowType.MessageBox:
                        return SystemNotification;
                    case ModalContentWindowType.AppDownloadProgress:
                        return AppDownloadProgress;
                    case ModalContentWindowType.AwaitForServer:
                        return AwaitForServer;
                    case ModalContentWindowType.YesNoMessage:
                        return YesNoMessage;
                    case ModalContentWindowType.DownloadProgressBar:
                        return DownloadProgressBar;
                    case ModalContentWindowType.UpdateDockMessage:
                        return UpdateDockMessage;
                    // DisableAll maps to the DisableAllNotication template property, spelled as
                    // declared.
                    case ModalContentWindowType.DisableAll:
                        return DisableAllNotication;
                    case ModalContentWindowType.DeactivationMessage:
                        return DeactivationMessage;
                    // SuccessfullUpdateMessage maps to the SuccessfullUpdate property, not a
                    // property with the enum name.
                    case ModalContentWindowType.SuccessfullUpdateMessage:
                        return SuccessfullUpdate;
                    // LoadingIntro maps to LoadingIntroScreen; the enum name and the property name
                    // differ here too.
                    case ModalContentWindowType.LoadingIntro:
                        return LoadingIntroScreen;
                }
            }
        }
        catch
        {
            // ignored
        }

        // Window types without a case end here with null, as do failed lookups. A case whose
        // template property was never set also returns null.
        return null;
    }
}
