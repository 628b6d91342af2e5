/*
 * Runs queued work inside Revit and brings a Revit view window to the front. RevitEventsController
 * keeps a queue of actions and, after RegisterEvents, runs one per Idling event. An action passed
 * to ExecuteWithExternalEvent is instead handed, on Idling, to ExternalEventExecutor's static
 * queue. That enqueue raises the external event through ExternalEventsController, and Revit then
 * calls RevitExternalEventHandler.Execute, which drains the static queue completely. The focus
 * helpers search a view's child window by title through recursive Win32 enumeration and simulate a
 * mouse click on it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace DranoVio.UI.Controllers
{
    /// <summary>
    /// Lets callers queue work that Revit runs from its Idling event, either directly or routed
    /// through the external event queue.
    /// </summary>
    public class RevitEventsController
    {
        private UIApplication _uiApplication;
        /// <summary>
        /// The controlled application is kept from construction, while UiApp is filled only when
        /// Idling fires, so UiApp is null until the first idle.
        /// </summary>
        private UIControlledApplication _uiControlledApp;

        private bool _dispose;

        // Used to get Window Text  
        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int GetWindowText(IntPtr hWnd, [Out,
           MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpString, int nMaxCount);

        [DllImport("User32.dll")]
        public static extern Int32 SendMessage
            (IntPtr hWnd, Int32 Msg, Int32 wParam, Object lParam);

        private const int WM_GETTEXT = 0x000D;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        private static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        private const uint WM_CLOSE = 0x10;

        [DllImport("User32.Dll")]
        public static extern int GetClassName(int hwnd,
            StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern Int32 SetActiveWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref Point lpPoint);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetFocus();

        [DllImport("user32", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hwnd);

        [DllImport("user32")]
        public static extern bool EnableWindow(IntPtr hwnd, bool bEnable);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("User32.dll")]
        public static extern IntPtr GetTopWindow(IntPtr hWnd);
        //end dll-declarations

        private Queue<Action> _tasks = new Queue<Action>();

        /// <summary>
        /// Each instance creates its own ExternalEvent with the same handler type as
        /// ExternalEventsController, so raising either one drains the shared static queue of
        /// ExternalEventExecutor.
        /// </summary>
        ExternalEvent exEvent = ExternalEvent.Create(new RevitExternalEventHandler());

        public RevitEventsController(UIControlledApplication uiControlledApp)
        {
            this.UiControlledApp = uiControlledApp;
        }

        public UIApplication UiApp
        {
            get { return this._uiApplication; }
            set { this._uiApplication = value; }
        }

        public UIControlledApplication UiControlledApp
        {
            get { return this._uiControlledApp; }
            set { this._uiControlledApp = value; }
        }

        public Queue<Action> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }

        public void RegisterEvents(UIControlledApplication uiApp)
        {
            // Until this subscription is made, actions queued with Enqueue or
            // ExecuteWithExternalEvent never run.
            uiApp.Idling += application_Idling;
        }

        public void UnRegisterEvents(UIControlledApplication uiApp)
        {
            uiApp.Idling -= application_Idling;
        }

        internal void application_Idling(object sender, IdlingEventArgs args)
        {
            
            // The sender is cast rather than captured once, so UiApp always reflects the
            // application of the latest Idling event, or null if the cast fails.
            UiApp = sender as UIApplication;
            try
            {
                // Passing false runs at most one action per idle, so a long queue is spread across
                // many Idling events.
                ProceedTasks(false);
            }
            catch
            {
            }
        }

        public void Enqueue(Action task)
        {
            _tasks.Enqueue(task);
        }

        public void ExecuteWithExternalEvent(System.Action task)
        {
            // The action is not run here: on a later Idling event the wrapper moves it to
            // ExternalEventExecutor, which raises the external event so that Revit runs it in the
            // handler's Execute.
            _tasks.Enqueue(() =>
            {
                ExternalEventExecutor.EnqueueTask(task);
            });
        }

        private void ProceedTasks(bool runAll = false)
        {
            try
            {
                // With runAll, every queued action runs in order under one lock; otherwise only
                // the oldest one runs.
                if (runAll)
                {
                    lock (_tasks)
                    {
                        while (_tasks.Count > 0)
                        {
                            // An exception from one action is caught outside the loop, so the
                            // remaining actions stay queued for a later call.
                            _tasks.Dequeue().Invoke();
                        }
                    }
                }
                else
                {
                    lock (_tasks)
                    {
                        if (_tasks.Count > 0)
                        {
                            _tasks.Dequeue().Invoke();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            _dispose = true;
        }

        public ExternalEvent ExEvent
        {
            get { return exEvent; }
            set { exEvent = value; }
        }

        public void RaiseSimplyEvent()
        {
            try
            {
                // Raising this event runs RevitExternalEventHandler.Execute, which drains
                // ExternalEventExecutor's queue, so any actions already queued there run too.
                ExEvent.Raise();
            }
            catch
            {

            }
        }


        public static string CachedActiveViewName = "";


        public void GiveFocusToRevitWindow()
        {
            try
            {
                // Clicks at client point (500, 500) of Revit's main window to give it input focus,
                // then makes that window active.
                ClickOnPoint(Autodesk.Windows.ComponentManager.ApplicationWindow, new System.Drawing.Point(500, 500));
                SetActiveWindow(Autodesk.Windows.ComponentManager.ApplicationWindow);
            }
            catch
            {
            }
        }

        private static string GetActiveViewnameFromProcess()
        {
            string activeViewName = "";
            try
            {
                // The lazy pattern captures the first bracketed text of the main window title. For
                // a title like "App - [Level 1]" the capture is "Level 1". Match is never null,
                // and with no brackets the group value is empty, so the method returns "".
                Regex reg = new Regex(@"\[(.*?)\]");
                Match mat = reg.Match(Process.GetCurrentProcess().MainWindowTitle);

                if (mat != null)
                {
                    activeViewName = mat.Groups[mat.Groups.Count - 1].Value;
                }
            }
            catch
            {
                
            }
            return activeViewName;
        }

        private string GetActiveViewName()
        {
            try
            {
                // Any failure, including a null UiApp before the first Idling, falls back to
                // CachedActiveViewName.
                return UiApp.ActiveUIDocument.ActiveView.Name;
            }
            catch
            {
            }
            return CachedActiveViewName;
        }

        private static void ClickOnPoint(IntPtr wndHandle, Point clientPoint)
        {
            // The cursor position is saved so it can be restored after the simulated click.
            Point oldPos = System.Windows.Forms.Cursor.Position;

            /// get screen coordinates
            ClientToScreen(wndHandle, ref clientPoint);

            /// set cursor on coords, and press mouse
            System.Windows.Forms.Cursor.Position = new Point(clientPoint.X, clientPoint.Y);

            try
            {
                // The fallback clicks in the catch block run only if these middle-button calls
                // throw.
                mouse_event(0x00000020, 0, 0, 0, UIntPtr.Zero);
                mouse_event(0x00000040, 0, 0, 0, UIntPtr.Zero); //middle down up           
            }
            catch
            {
                // When the buttons are swapped, the right button is the primary one, so the
                // fallback always clicks the primary button.
                if (SystemInformation.MouseButtonsSwapped)
                {
                    mouse_event(0x0008, 0, 0, 0, UIntPtr.Zero);
                    mouse_event(0x10, 0, 0, 0, UIntPtr.Zero);    //right down up  
                }
                else
                {
                    mouse_event(0x0002, 0, 0, 0, UIntPtr.Zero);
                    mouse_event(0x0004, 0, 0, 0, UIntPtr.Zero);  //left down up 
                }
            }

            /// return mouse 
            System.Windows.Forms.Cursor.Position = oldPos;
        }

        /// <summary>
        /// Retrieves the child window that belongs to the class and has
        /// the text given of the parent window. It does a recursive call for all windows. 
        /// Method was adjusted from the same mehtod that search the first level of child windows.
        /// </summary>

        public static IntPtr FindChildWindow
            (IntPtr hwndParent, String lpszClass, String lpszTitle)
        {
            // The search always starts from the first child of the parent.
            return FindChildWindow(hwndParent, IntPtr.Zero, lpszClass, lpszTitle);
        }

        /// <summary>
        /// Retrieves the child window that belongs to the class and has
        /// the textSearch given in its title of the parent window. It does a recursive call for all windows inside child. 
        /// </summary>

        public static IntPtr FindChildWindow
            (IntPtr hwndParent, IntPtr hwndChildAfter, String lpszClass, String lpszTitle)
        {
            // Get the handle for the first level of search
            IntPtr hwndChild = FindWindowEx(hwndParent,
                IntPtr.Zero, lpszClass, lpszTitle);

            // In case we cannot locate anything then we start the recursive search of all windows inside the child.
            // In any not null child then we do not need to make a recursive search because we got it.
            if (IntPtr.Zero == hwndChild)
            {
                // Is any child window
                IntPtr hwndChildren = FindWindowEx(hwndParent,
                    IntPtr.Zero, null, null);
                // The search goes depth first in child order and stops at the first window whose
                // title contains lpszTitle, or at the first hit from recursing into a child's own
                // children.
                while (hwndChildren != IntPtr.Zero && hwndChild == IntPtr.Zero)
                {
                    // With a null lpszTitle, Contains throws and that child's own title check is
                    // skipped, but its children are still searched.
                    try
                    {
                        //If children name contains what we pass, then return it
                        if (GetWindowTitle(hwndChildren).ToString().Contains(lpszTitle))
                        {
                            return hwndChildren;
                        }
                    }
                    catch
                    {
                    }

                    // Lets look for deeper level
                    hwndChild =
                        FindChildWindow(hwndChildren, IntPtr.Zero, lpszClass, lpszTitle);
                    // On a hit in the subtree the loop ends and that handle is returned; otherwise
                    // the search moves to the next sibling after the current child.
                    if (IntPtr.Zero == hwndChild)
                    {
                        // Try another child window
                        hwndChildren = FindWindowEx(hwndParent,
                            hwndChildren, null, null);
                    }
                }
            }

            // IntPtr.Zero means no window under the parent matched.
            return hwndChild;
        }

        private static string GetWindowTitle(IntPtr hWn)
        {
            object sb = new object();
            Int32 GetTextLen = 0;
            // Titles are read into a 1024-character buffer, so longer titles come back truncated.
            StringBuilder t = new StringBuilder(1024);
            SendMessage(hWn, WM_GETTEXT, GetTextLen, sb);
            GetWindowText(hWn, t, t.Capacity);

            return t.ToString();
        }
    }

    /// <summary>
    /// Holds the process-wide queue of actions that must run inside Revit's external event handler,
    /// shared by every RevitEventsController.
    /// </summary>
    public class ExternalEventExecutor
    {
        private static Queue<Action> _tasks = new Queue<Action>();

        public static Queue<Action> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }

        public static void EnqueueTask(Action task)
        {
            // Each enqueue raises the event, so several quick enqueues may all be drained by a
            // single Execute call.
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }
            ExternalEventsController.RaiseEvent();
        }

        public static void ExecutePendingCommand()
        {
            try
            {
                lock (Tasks)
                {
                    if (Tasks.Count > 0)
                    {
                        // Every action, including any added while draining, runs in one Execute
                        // call. An action's exception is shown in a message box and does not stop
                        // the remaining actions.
                        while (Tasks.Count > 0)
                        {
                            var action = Tasks.Dequeue();
                            try
                            {
                                action.Invoke();
                            }
                            catch (Exception e)
                            {
                                System.Windows.Forms.MessageBox.Show(e.Message);
                            }
                        }
                    }
                }
                return;
            }
            catch
            {
            }
        }
    }

    public class RevitExternalEventHandler : IExternalEventHandler
    {
        public void Execute(UIApplication uiApp)
        {
            try
            {
                // Revit calls this on its API thread after the event is raised; the uiApp argument
                // is not used, so queued actions must capture what they need.
                ExternalEventExecutor.ExecutePendingCommand();
            }
            catch
            {

            }
        }

        public string GetName()
        {
            // This name is what Revit reports for the handler.
            return "APIExternalEventHandler";
        }
    }

    public static class ExternalEventsController
    {
        private const int WM_GETTEXT = 0x000D;
        private const uint WM_CLOSE = 0x10;

        [DllImport("user32", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int GetWindowText(IntPtr hWnd, [Out,
           MarshalAs(UnmanagedType.LPTStr)] StringBuilder lpString, int nMaxCount);

        [DllImport("User32.dll")]
        public static extern Int32 SendMessage
            (IntPtr hWnd, Int32 Msg, Int32 wParam, Object lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        private static extern IntPtr FindWindowByCaption(IntPtr ZeroOnly, string lpWindowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("User32.Dll")]
        public static extern int GetClassName(int hwnd,
            StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern Int32 SetActiveWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref System.Drawing.Point lpPoint);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetFocus();

        [DllImport("user32", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool EnableWindow(IntPtr hwnd, bool bEnable);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetTopWindow(IntPtr hWnd);

        /// <summary>
        /// A single static event shared by everything that calls RaiseEvent.
        /// </summary>
        private static ExternalEvent exEvent = ExternalEvent.Create(new RevitExternalEventHandler());
        public static ExternalEvent ExEvent
        {
            get { return exEvent; }
            set { exEvent = value; }
        }

        internal static void RaiseEvent()
        {
            try
            {
                ExEvent.Raise();
                // After raising the event, the foreground window is briefly switched to Revit's
                // main window and then back to whichever window had it before.
                IntPtr current = GetForegroundWindow();
                SetForegroundWindow(Autodesk.Windows.ComponentManager.ApplicationWindow);
                SetForegroundWindow(current);
            }
            catch
            {
            }
        }


        public static string CachedActiveViewName = "";


        public static void GiveFocusToRevitWindow(UIApplication UiApp)
        {
            try
            {
                // The view name is taken first from the bracketed part of the window title.
                string activeViewName = GetActiveViewnameFromProcess();
                IntPtr activeView = IntPtr.Zero;
                if (!string.IsNullOrWhiteSpace(activeViewName))
                {
                    activeView = FindChildWindow(Autodesk.Windows.ComponentManager.ApplicationWindow, null, activeViewName);
                }
                else
                {
                    // Without a bracketed name, the search text is built as view name, " - ", and
                    // document file name. For example, view "Level 1" in "C:\p\a.rvt" gives "Level
                    // 1 - a.rvt". A null UiApp or document ends the method through the catch.
                    activeViewName = GetActiveViewName(UiApp) + " - " + System.IO.Path.GetFileName(UiApp.ActiveUIDocument.Document.PathName);
                    activeView = FindChildWindow(Autodesk.Windows.ComponentManager.ApplicationWindow, null, activeViewName);
                }

                if (activeView == IntPtr.Zero)
                {
                    // If no matching view window is found, focus is left as it is.
                    return;
                }

                // The click lands at (10, 10) in the view's client area, just inside its top-left
                // corner.
                ClickOnPoint(activeView, new System.Drawing.Point(10, 10));
                SetActiveWindow(activeView);
            }
            catch
            {
            }
        }

        private static string GetActiveViewnameFromProcess()
        {
            string activeViewName = "";
            try
            {
                Regex reg = new Regex(@"\[(.*?)\]");
                Match mat = reg.Match(Process.GetCurrentProcess().MainWindowTitle);

                if (mat != null)
                {
                    activeViewName = mat.Groups[mat.Groups.Count - 1].Value;
                }
            }
            catch
            {

            }
            return activeViewName;
        }

        private static string GetActiveViewName(UIApplication UiApp)
        {
            try
            {
                return UiApp.ActiveUIDocument.ActiveView.Name;
            }
            catch
            {
            }
            return CachedActiveViewName;
        }

        private static void ClickOnPoint(IntPtr wndHandle, System.Drawing.Point clientPoint)
        {
            System.Drawing.Point oldPos = System.Windows.Forms.Cursor.Position;

            /// get screen coordinates
            ClientToScreen(wndHandle, ref clientPoint);

            /// set cursor on coords, and press mouse
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point(clientPoint.X, clientPoint.Y);

            // mouse_event sends physical buttons, so the swap check makes the simulated click
            // always use the primary button.
            if (SystemInformation.MouseButtonsSwapped)
            {
                // Right button is primary button, use right-down, right-up
                mouse_event(0x0008, 0, 0, 0, UIntPtr.Zero);
                mouse_event(0x10, 0, 0, 0, UIntPtr.Zero);    //right down up  
            }
            else
            {
                // Left button is primary button, use left-down, left-up
                mouse_event(0x0002, 0, 0, 0, UIntPtr.Zero);
                mouse_event(0x0004, 0, 0, 0, UIntPtr.Zero);  //left down up
            }

            /// return mouse 
            System.Windows.Forms.Cursor.Position = oldPos;
        }

        /// <summary>
        /// Retrieves the child window that belongs to the class and has
        /// the text given of the parent window. It does a recursive call for all windows. 
        /// Method was adjusted from the same mehtod that search the first level of child windows.
        /// </summary>
        public static IntPtr FindChildWindow
            (IntPtr hwndParent, String lpszClass, String lpszTitle)
        {
            return FindChildWindow(hwndParent, IntPtr.Zero, lpszClass, lpszTitle);
        }

        /// <summary>
        /// Retrieves the child window that belongs to the class and has
        /// the textSearch given in its title of the parent window. It does a recursive call for all windows inside child. 
        /// </summary>
        public static IntPtr FindChildWindow
            (IntPtr hwndParent, IntPtr hwndChildAfter, String lpszClass, String lpszTitle)
        {
            // Get the handle for the first level of search
            IntPtr hwndChild = FindWindowEx(hwndParent,
                IntPtr.Zero, lpszClass, lpszTitle);

            // In case we cannot locate anything then we start the recursive search of all windows inside the child.
            // In any not null child then we do not need to make a recursive search because we got it.
            if (IntPtr.Zero == hwndChild)
            {
                // Is any child window
                IntPtr hwndChildren = FindWindowEx(hwndParent,
                    IntPtr.Zero, null, null);
                // Same depth-first search as in RevitEventsController: the first child whose title
                // contains lpszTitle, or the first hit in its subtree, wins.
                while (hwndChildren != IntPtr.Zero && hwndChild == IntPtr.Zero)
                {
                    try
                    {
                        //If children name contains what we pass, then return it
                        if (GetWindowTitle(hwndChildren).ToString().Contains(lpszTitle))
                        {
                            return hwndChildren;
                        }
                    }
                    catch
                    {
                    }

                    // Lets look for deeper level
                    hwndChild =
                        FindChildWindow(hwndChildren, IntPtr.Zero, lpszClass, lpszTitle);
                    if (IntPtr.Zero == hwndChild)
                    {
                        // Try another child window
                        hwndChildren = FindWindowEx(hwndParent,
                            hwndChildren, null, null);
                    }
                }
            }

            // IntPtr.Zero means nothing matched, which makes GiveFocusToRevitWindow return without
            // clicking.
            return hwndChild;
        }


        private static string GetWindowTitle(IntPtr hWn)
        {
            object sb = new object();
            Int32 GetTextLen = 0;
            StringBuilder t = new StringBuilder(1024);
            SendMessage(hWn, WM_GETTEXT, GetTextLen, sb);
            // As above, titles longer than the 1024-character buffer are truncated before the
            // Contains check.
            GetWindowText(hWn, t, t.Capacity);

            return t.ToString();
        }
    }
}
