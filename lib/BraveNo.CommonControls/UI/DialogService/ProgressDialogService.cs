using BraveNo.CommonControls.UI.Progress;
using ProgressWindow = Ac.ProgressBar.Progress;

namespace BraveNo.CommonControls.UI.Progress
{
    /// <summary>
    /// A progress window for long work: steps or a running bar, a comment and a cancel button.
    /// </summary>
    public interface IProgressDialogService
    {
        void Show(string caption, bool topMost);
        void Show(bool topMost);
        void Hide();
        void Hide(bool close);
        bool IsShown();
        void BringToFront();
        void ProgressInit(int steps);
        void ProgressNext();
        void ProgressMargue();
        void SetComment(string text);
        void ShowCancelButton();
        bool WasTerminatedByUser();
    }
}

namespace BraveNo.CommonControls.UI.DialogService
{
    /// <summary>
    /// The progress dialog service over the platform's progress window.
    /// </summary>
    public class ProgressDialogService : IProgressDialogService
    {
        public void Show(string caption, bool topMost) => ProgressWindow.Show(caption, topMost);

        public void Show(bool topMost) => ProgressWindow.Show(topMost);

        public void Hide() => ProgressWindow.Hide();

        public void Hide(bool close) => ProgressWindow.Hide(close);

        public bool IsShown() => ProgressWindow.IsShown;

        public void BringToFront() => ProgressWindow.BringToFront();

        public void ProgressInit(int steps) => ProgressWindow.ProgressInit(steps);

        public void ProgressNext() => ProgressWindow.ProgressNext();

        public void ProgressMargue() => ProgressWindow.ProgressMargue();

        public void SetComment(string text) => ProgressWindow.SetComment(text);

        public void ShowCancelButton() => ProgressWindow.ShowCancelButton();

        public bool WasTerminatedByUser() => ProgressWindow.WasTerminatedByUser;
    }
}
