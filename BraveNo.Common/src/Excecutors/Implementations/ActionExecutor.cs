/*
 * Queues actions per instance and runs them from Revit's Idling event, one per idling call, so
 * submitted work executes during Revit's idle time. Dispose only sets a flag; the next idling call
 * then runs every remaining action and detaches the handler. Actions queued through the
 * external-event variant only hand their task on to the static external-event queue when their
 * turn comes.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Common.Excecutors.Interfaces;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace BraveNo.Common.Excecutors.Implementations
{
    public class ActionExecutor : IExecutor<Action>, IDisposable
    {
        public UIApplication UiApp { get; set; }
        public Queue<Action> Tasks
        {
            get => _tasks;
            set => _tasks = value;
        }

        private Queue<Action> _tasks = new Queue<Action>();

        public ActionExecutor(UIApplication uiApp)
        {
            UiApp = uiApp;
            UiApp.Idling += OnIdling;
        }

        /// <summary>
        /// Leaves UiApp null; OnIdling takes it from the event sender on the first call.
        /// </summary>
        public ActionExecutor(UIControlledApplication uiApp)
        {
            uiApp.Idling += OnIdling;
        }


        private void OnIdling(object sender, IdlingEventArgs e)
        {
            try
            {
                if (UiApp == null)
                {
                    UiApp = sender as UIApplication;
                }
                // Detaching happens here rather than in Dispose, and only when the sender is a
                // UIApplication, so after Dispose the queue is flushed on the next idle.
                if (_dispose)
                {
                    ProceedTasks(runAll: true);
                    if (sender is UIApplication uiApp)
                    {
                        uiApp.Idling -= OnIdling;
                    }
                }
                else
                {
                    ProceedTasks(runAll: false);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void Execute(Action task)
        {
            _tasks.Enqueue(task);
        }

        /// <summary>
        /// Two hops: the idling pass runs the wrapper, which queues the task for the external
        /// event, so the task itself runs in the external-event handler.
        /// </summary>
        public void ExecuteWithExternalEvent(Action task)
        {
            _tasks.Enqueue(
                    () =>
                    {
                        ExternalEventExecutor.EnqueueTask(task);
                    }
                    );
        }




        /// <summary>
        /// With runAll false, at most one task runs per call, which keeps each idling call short.
        /// With runAll false, an exception stops the current pass; the failing task is already dequeued.
        /// </summary>
        private void ProceedTasks(bool runAll = false)
        {
            try
            {
                if (runAll)
                {
                    lock (_tasks)
                    {
                        while (_tasks.Count > 0)
                        {
                            try
                            {
                                _tasks.Dequeue().Invoke();
                            }
                            catch (Exception)
                            {
                            }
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
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Read on each idling call; once true it is never reset, so the executor cannot go back to
        /// running one task per call.
        /// </summary>
        private bool _dispose = false;
        public void Dispose()
        {
            _dispose = true;
        }
    }
}
