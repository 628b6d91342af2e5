/*
 * Runs Revit API work requested from outside an API context: actions wait in a static queue, a
 * single Revit ExternalEvent is raised, and when Revit calls the handler the queue is drained in
 * order. A helper also keeps a caller-supplied dispatcher in the current AppDomain's data under a
 * string key. It falls back to running tasks inline when none is stored, and can route tasks
 * through that dispatcher into the external-event queue.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows;

namespace BraveNo.Common.Excecutors.AppDomainBasedStatic
{
    public class ExternalEventExecutor
    {
        public static Queue<Action> Tasks
        {
            get => _tasks;
            set => _tasks = value;
        }

        private static Queue<Action> _tasks = new Queue<Action>();


        /// <summary>
        /// The event is raised after the lock is released, and one handler run drains every action
        /// queued by then.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                _tasks.Enqueue(task);
            }

            ExternalEventsController.RaiseEvent();
        }


        /// <summary>
        /// The lock is held for the whole drain, so enqueues from other threads wait until it ends.
        /// An action that throws has its message shown, and the loop goes on to the next.
        /// </summary>
        public static void ExecutePendingCommand()
        {
            try
            {
                lock (Tasks)
                {
                    if (Tasks.Count > 0)
                    {
                        while (Tasks.Count > 0)
                        {
                            var f = Tasks.Dequeue();
                            try
                            {
                                f.Invoke();
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                    }
                }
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
                ExternalEventExecutor.ExecutePendingCommand();
            }
            catch
            {
            }
        }

        public string GetName() => "APIExternalEventHandler";
    }


    public static class ExternalEventsController
    {
        public static ExternalEvent ExEvent
        {
            get => exEvent;
            set => exEvent = value;
        }

        /// <summary>
        /// Created by the static initializer the first time the class is used; every later raise
        /// reuses this event and handler.
        /// </summary>
        static ExternalEvent exEvent = ExternalEvent.Create(new RevitExternalEventHandler());


        internal static void RaiseEvent()
        {
            // Raising Event
            try
            {
                ExEvent.Raise();
            }
            catch
            {
            }
        }
    }

    public static class TaskExecutor
    {
        // should be passed at the beginning of the revit application run
        public static void SetModellesTaskExecutor(Action<Action> modelessTaskExecutor, string domainName = "BraveNo.Revit.Extentions.Modeless_Task_Executor")
        {
            try
            {
                try
                {
                    // Any assembly in the same AppDomain can read it back with
                    // GetModellesTaskExecutor and the same key.
                    AppDomain.CurrentDomain.SetData(domainName, modelessTaskExecutor);
                }
                catch
                { }
            }
            catch
            {
            }
        }

        public static Action<Action> GetModellesTaskExecutor(string domainName = "BraveNo.Revit.Extentions.Modeless_Task_Executor")
        {
            try
            {
                // A blank key, such as the empty default of the ExecuteTaskModalOrModless methods,
                // becomes the default key.
                if (string.IsNullOrWhiteSpace(domainName))
                {
                    domainName = "BraveNo.Revit.Extentions.Modeless_Task_Executor";
                }
                var obj = AppDomain.CurrentDomain.GetData(domainName);
                if (obj != null && obj is Action<Action> executor)
                {
                    return executor;
                }
            }
            catch
            {
            }
            // If nothing is stored under the key, or the stored value is of another type, tasks
            // run inline through ExecuteTask.
            return ExecuteTask;
        }

        public static void ExecuteTaskModalOrModless(Action task, string domainName = "")
        {
            try
            {
                var modelessTaskExecutor = GetModellesTaskExecutor(domainName);
                if (modelessTaskExecutor != null)
                {
                    modelessTaskExecutor(task);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The dispatcher gets only a wrapper; running it queues the task for the external event
        /// instead of running the task.
        /// </summary>
        public static void ExecuteTaskModalOrModlessWithExternalEvent(Action task, string domainName = "")
        {
            try
            {
                var modelessTaskExecutor = GetModellesTaskExecutor(domainName);
                if (modelessTaskExecutor != null)
                {
                    modelessTaskExecutor(() =>
                    {
                        ExternalEventExecutor.EnqueueTask(task);
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null tasks are skipped, and exceptions from the task are discarded.
        /// </summary>
        public static void ExecuteTask(Action task)
        {
            try
            {
                if (task != null)
                {
                    task();
                }
            }
            catch
            {
            }
        }
    }
}
