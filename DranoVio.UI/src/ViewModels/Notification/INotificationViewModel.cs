/*
 * Describes a notification with a title, a message, a visibility flag and two buttons, each button
 * pairing its text with an ICommand. Every member has a setter, so implementers must expose all of
 * this state as read-write.
 */
using System.Windows.Input;

namespace DranoVio.UI.ViewModels.Notification
{
    public interface INotificationViewModel
    {
        string Title { get; set; }

        string Message { get; set; }

        string Button1Text { get; set; }

        string Button2Text { get; set; }

        bool IsNotificationVisible { get; set; }

        ICommand Button1Command { get; set; }

        ICommand Button2Command { get; set; }
    }
}
