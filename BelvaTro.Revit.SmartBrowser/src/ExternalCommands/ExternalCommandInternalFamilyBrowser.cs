/*
 * Hosts InternalFamilyLoadAndSearchForm as a modeless window driven by Revit's Idling event.
 * AGAExecute either brings an already open instance forward or prepares a new one. Preparing a new
 * form means closing the other browser forms, showing a progress indicator, hooking Idling,
 * calling Core.OnModelessStart and creating the form. The form is first shown from the idle
 * handler. On each idle tick the handler runs at most one action from the static task queue, which
 * lets other code schedule work in Revit's API context through EnqueueTask. When the form is
 * disposed, the handler unhooks itself and calls Core.OnModelessEnd.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

using BelvaTro.Revit.SmartBrowser.SubCategoryManager;
using BraveNo.Common;


using BelvaTro.Revit.SmartBrowser;

using BelvaTro.Revit.SmartBrowser.Applications;
using BelvaTro.Revit.SmartBrowser.Forms;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.Controllers.ModifyModlessFormControls;
using BelvaTro.Revit.SmartBrowser.Properties;

using Ac.Mui;

using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.Revit.SmartBrowser.Core;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandInternalFamilyBrowser
    {
        /// <summary>
        /// Static, so the queue is shared by every instance. Access through EnqueueTask and the
        /// idle handler is locked on the queue object.
        /// </summary>
        private static Queue<Action> _tasks = new Queue<Action>();

        private FormWrapper winWrap;
        /// <summary>
        /// Set to true when the form is created and cleared on the first Show, so the idle handler
        /// shows the form only once.
        /// </summary>
        private bool CanShowForm;
        InternalFamilyLoadAndSearchForm currForm;
        private UIApplication revitApp;

        public static Queue<Action> Tasks
        {
            get { return _tasks; }
            set { _tasks = value; }
        }

        /// <summary>
        /// Duplicate check uses delegate equality. Enqueuing an equal delegate again is ignored
        /// while the first copy is still waiting.
        /// </summary>
        public static void EnqueueTask(Action task)
        {
            lock (_tasks)
            {
                if (!_tasks.Contains(task))
                {
                    _tasks.Enqueue(task);
                }
            }
        }
        /// <summary>
        /// Form lookup is by Name. If a match exists, it is restored and brought to front, and
        /// nothing new is created or hooked.
        /// </summary>
        public Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            if (!StartUp.ITXMenu && StartUp.Free)
            {
                StartUp.CheckForReviewShow();
            }

            // Search if form is already opened
            foreach (Form frm in System.Windows.Forms.Application.OpenForms)
            {
                // Name of the form we are looking for
                if (frm.Name.Equals("InternalFamilyLoadAndSearchForm"))
                {
                    // Errors while restoring the existing window are ignored, and the command
                    // still returns Succeeded.
                    try
                    {
                        frm.WindowState = FormWindowState.Normal;
                        frm.BringToFront();
                    }
                    catch { }
                    return Autodesk.Revit.UI.Result.Succeeded;
                }
            }
            Utilities.FamilyBrowserFormShutDown();
            BelvaTro.SmartBrowser.Common.DwfxViewerUtils.DWFViewerFormShutDown();
            // Show wait form
            if (!Ac.ProgressBar.Progress.IsShown)
                Ac.ProgressBar.Progress.Show(
                             Ac.Mui.Localization.GetString("messageBoxCaptionPreparingContent"),
                             true);

            // Store revit application
            revitApp = uiApp;

            // Listen to the revit idle event - bind a idle event handler
            revitApp.Idling += new EventHandler<IdlingEventArgs>(app_Idling);
            // Marks the start of the modeless session. The matching OnModelessEnd call happens in
            // app_Idling once the form is disposed.
            Core.Core.OnModelessStart("InternalFamilyLoadAndSearchForm");
            // Create a new source form and assign it to the current source form
            currForm = new InternalFamilyLoadAndSearchForm(uiApp, StartUp.ProSB);

            winWrap = new FormWrapper();
            // The form is not shown here. The first Idling call shows it.
            CanShowForm = true;
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Per tick, the handler either finishes the session, if the form is disposed, or dequeues
        /// one task, shows the form once and handles a pending bring-to-front request.
        /// </summary>
        public void app_Idling(object sender, IdlingEventArgs e)
        {
            if (currForm.IsDisposed)
            {
                // Set Current form to null
                UIApplication uiApp = (UIApplication)sender;
                currForm = null;

                // Unhook Idle event
                uiApp.Idling -= app_Idling;
                Core.Core.OnModelessEnd("InternalFamilyLoadAndSearchForm");
                // Finished revit operation
                return;
            }

            if (currForm != null)
            {
                UIApplication uiApp = (UIApplication)sender;

                try
                {
                    // Execute all items in the queue
                    lock (_tasks)
                    {
                        // Only one task runs per idle event. For example, three queued tasks take
                        // three idle ticks. A task that throws has already been dequeued, so it is
                        // dropped and its exception is swallowed.
                        if (_tasks.Count > 0)
                        {
                            _tasks.Dequeue()();
                        }
                    }
                }
                catch
                {
                }

                if (currForm.Visible == false)
                {
                    if (CanShowForm == true)
                    {
                        CanShowForm = false;
                        currForm.Show();
                    }
                }
                else
                {
                    if (currForm != null && currForm.Visible == true)
                    {
                        try
                        {
                            // CheckForMinimized acts as a one-shot request: the form is brought to
                            // front and the flag is cleared.
                            if (currForm.CheckForMinimized == true)
                            {
                                currForm.BringToFront();
                                currForm.CheckForMinimized = false;
                            }
                        }
                        catch { }
                    }
                }



            }
        }

    }
}
