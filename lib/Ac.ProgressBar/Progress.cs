using System.Drawing;
using System.Windows.Forms;

namespace Ac.ProgressBar
{
    /// <summary>
    /// The one progress window of the process: a caption, a status line, a comment, a bar that counts
    /// steps or runs as a marquee, and a Cancel button that marks the run as terminated by the user.
    /// Long runs call it on the UI thread, so each change lets the window paint and take clicks.
    /// </summary>
    public static class Progress
    {
        private static Form _form;
        private static Label _status;
        private static Label _comment;
        private static System.Windows.Forms.ProgressBar _bar;
        private static Button _cancel;
        private static string _caption = "";
        private static bool _cancelVisible;

        public static bool IsShown { get; private set; }

        public static bool IsVisible
        {
            get { return _form != null && _form.Visible; }
        }

        public static bool WasTerminatedByUser { get; private set; }

        public static void Show(string caption, bool topMost)
        {
            _caption = caption;
            Show(topMost);
        }

        /// <summary>
        /// Shows the window again with its last caption, or a new one when it was closed.
        /// </summary>
        public static void Show(bool topMost)
        {
            if (_form == null)
                Create();
            _form.Text = _caption;
            _form.TopMost = topMost;
            _form.Show();
            IsShown = true;
            Application.DoEvents();
        }

        public static void Hide()
        {
            Hide(true);
        }

        /// <summary>
        /// Closes the window, or with close false only hides it so that Show(bool) brings it back as it was.
        /// </summary>
        public static void Hide(bool close)
        {
            IsShown = false;
            if (_form == null)
                return;
            if (close)
            {
                _form.Dispose();
                _form = null;
            }
            else
            {
                _form.Hide();
            }
        }

        public static void BringToFront()
        {
            if (_form == null)
                return;
            _form.Show();
            _form.BringToFront();
            Application.DoEvents();
        }

        public static void ProgressInit(int steps)
        {
            Update(() => { _bar.Style = ProgressBarStyle.Continuous; _bar.Maximum = steps; _bar.Value = 0; });
        }

        public static void ProgressNext()
        {
            Update(() => { if (_bar.Value < _bar.Maximum) _bar.Value++; });
        }

        public static void ProgressMargue()
        {
            Update(() => _bar.Style = ProgressBarStyle.Marquee);
        }

        public static void SetStatus(string text)
        {
            Update(() => _status.Text = text);
        }

        public static void SetComment(string text)
        {
            Update(() => _comment.Text = text);
        }

        public static void ShowCancelButton()
        {
            _cancelVisible = true;
            Update(() => _cancel.Visible = true);
        }

        public static void HideCancelButton()
        {
            _cancelVisible = false;
            Update(() => _cancel.Visible = false);
        }

        private static void Update(System.Action change)
        {
            if (_form == null)
                return;
            change();
            Application.DoEvents();
        }

        private static void Create()
        {
            WasTerminatedByUser = false;
            _form = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, ControlBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size(400, 130) };
            _status = new Label { Location = new Point(10, 10), Size = new Size(380, 20) };
            _comment = new Label { Location = new Point(10, 32), Size = new Size(380, 36) };
            _bar = new System.Windows.Forms.ProgressBar { Location = new Point(10, 70), Size = new Size(380, 20), MarqueeAnimationSpeed = 30 };
            _cancel = new Button { Text = "Cancel", Location = new Point(315, 98), Size = new Size(75, 25), Visible = _cancelVisible };
            _cancel.Click += (s, e) => WasTerminatedByUser = true;
            _form.Controls.AddRange(new Control[] { _status, _comment, _bar, _cancel });
        }
    }
}
