using Ac.ProgressBar;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// The add-ins' progress window (Ac.ProgressBar.Progress) with a step counter.
    /// </summary>
    public static class ProgressUtilities
    {
        private static int _count;
        private static int _done;

        public static void Show(string caption = "", bool topMost = false)
        {
            Progress.Show(caption, topMost);
        }

        public static void Hide(bool close = true)
        {
            Progress.Hide(close);
        }

        public static bool IsShown() => Progress.IsShown;

        public static bool WasTerminatedByUser() => Progress.WasTerminatedByUser;

        /// <summary>
        /// Starts counting count steps; with showCancel the user may stop the work.
        /// </summary>
        public static void InitCounter(int count, bool showCancel = false)
        {
            _count = count;
            _done = 0;
            Progress.ProgressInit(count);
            if (showCancel) Progress.ShowCancelButton(); else Progress.HideCancelButton();
        }

        /// <summary>
        /// One step done; with showCounter the status shows "done/count".
        /// </summary>
        public static void IncrementProgressCounter(bool showCounter = false)
        {
            _done++;
            Progress.ProgressNext();
            if (showCounter) Progress.SetStatus(_done + "/" + _count);
        }

        public static void ProgressMargue() => Progress.ProgressMargue();

        public static void SetStatus(string text) => Progress.SetStatus(text);

        /// <summary>
        /// The comment line; with bringToFront the window is raised above the host's windows.
        /// </summary>
        public static void SetComment(string text, bool bringToFront = false)
        {
            Progress.SetComment(text);
            if (bringToFront) Progress.BringToFront();
        }

        public static void HideCancel() => Progress.HideCancelButton();
    }
}
