using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Threading;

namespace BraveNo.Common.IdlingHandlers
{

    /// <summary>
    ///     A wrapper around the Revit Idling event. The first idling call after
    ///     registration is skipped; on the next one the handler is detached and the
    ///     supplied callback is invoked once.
    /// </summary>
    public class RevitIdlingMonitor
    {
        #region Class member variables

        private readonly UIApplication _uiApp;

        /// <summary>
        ///     Flag set during initialization so that the first idling call is skipped.
        /// </summary>
        private bool _initializingCommandMonitor;

        #endregion Class member variables

        /// <summary>
        ///     Constructor. Attaches an idling event handler that invokes the callback
        ///     once the command has ended.
        /// </summary>
        /// <param name="uiApp">The Revit application object.</param>
        /// <param name="onCommandEnded"></param>
        public RevitIdlingMonitor(UIApplication uiApp, Action<object, IdlingEventArgs> onCommandEnded)
        {
            _uiApp = uiApp;
            _initializingCommandMonitor = true;
            _uiApp.Idling += OnRevitUiApplicationIdling;
            _idlingStartedEvent = onCommandEnded;
        }

        /// <summary>
        /// The first call only clears the flag and sleeps 500 ms on the UI thread; the callback
        /// fires on the second call.
        /// </summary>
        private void OnRevitUiApplicationIdling(object sender, IdlingEventArgs idlingEventArgs)
        {
            // If the command monitor is still initializing, skip this call
            if (_initializingCommandMonitor)
            {
                _initializingCommandMonitor = false;
                Thread.Sleep(500);
                return;
            }


            // Remove the Idling event handler. This method will get called thousands of times in a loop and we want it to execute only once.
            _uiApp.Idling -= OnRevitUiApplicationIdling;

            _idlingStartedEvent?.Invoke(sender, idlingEventArgs);
        }



        private Action<object, IdlingEventArgs> _idlingStartedEvent;
    }
}
