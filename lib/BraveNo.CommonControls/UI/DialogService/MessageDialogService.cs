using System.Windows.Forms;

namespace BraveNo.CommonControls.UI.DialogService
{
    /// <summary>
    /// Answers of the message dialogs; Information, Error and Failed passed as the default answer
    /// also pick the dialog's icon.
    /// </summary>
    public enum MessageDialogResult
    {
        Ok,
        Cancel,
        Yes,
        No,
        Information,
        Error,
        Failed
    }

    public interface IMessageDialogService
    {
        MessageDialogResult ShowOkDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Ok);
        MessageDialogResult ShowOkCancelDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Ok);
        MessageDialogResult ShowYesNoDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Yes);
        MessageDialogResult ShowYesNoCancelDialog(string title, string text, MessageDialogResult defaultResult = MessageDialogResult.Yes);
    }

    /// <summary>
    /// Asks through modal message boxes; the default answer is the preselected button. An answer
    /// the dialog cannot give (no dialog) is the default answer.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        public MessageDialogResult ShowOkDialog(string title, string text, MessageDialogResult defaultResult)
        {
            return Show(title, text, MessageBoxButtons.OK, defaultResult);
        }

        public MessageDialogResult ShowOkCancelDialog(string title, string text, MessageDialogResult defaultResult)
        {
            return Show(title, text, MessageBoxButtons.OKCancel, defaultResult);
        }

        public MessageDialogResult ShowYesNoDialog(string title, string text, MessageDialogResult defaultResult)
        {
            return Show(title, text, MessageBoxButtons.YesNo, defaultResult);
        }

        public MessageDialogResult ShowYesNoCancelDialog(string title, string text, MessageDialogResult defaultResult)
        {
            return Show(title, text, MessageBoxButtons.YesNoCancel, defaultResult);
        }

        private static MessageDialogResult Show(string title, string text, MessageBoxButtons buttons, MessageDialogResult defaultResult)
        {
            MessageBoxIcon icon = defaultResult == MessageDialogResult.Information ? MessageBoxIcon.Information
                : defaultResult == MessageDialogResult.Error || defaultResult == MessageDialogResult.Failed ? MessageBoxIcon.Error
                : buttons == MessageBoxButtons.OK ? MessageBoxIcon.None : MessageBoxIcon.Question;
            MessageBoxDefaultButton defaultButton =
                (defaultResult == MessageDialogResult.No || defaultResult == MessageDialogResult.Cancel) && buttons != MessageBoxButtons.YesNoCancel ? MessageBoxDefaultButton.Button2
                : defaultResult == MessageDialogResult.Cancel ? MessageBoxDefaultButton.Button3
                : defaultResult == MessageDialogResult.No ? MessageBoxDefaultButton.Button2
                : MessageBoxDefaultButton.Button1;
            switch (MessageBox.Show(text, title, buttons, icon, defaultButton))
            {
                case DialogResult.OK: return MessageDialogResult.Ok;
                case DialogResult.Cancel: return MessageDialogResult.Cancel;
                case DialogResult.Yes: return MessageDialogResult.Yes;
                case DialogResult.No: return MessageDialogResult.No;
                default: return defaultResult;
            }
        }
    }
}
