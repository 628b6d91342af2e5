/*
 * Builds the view models for the dock's modal overlay. Each Show method creates a fresh
 * ModalContentViewModel with the shared event aggregator, fills in text and a
 * ModalContentWindowType, marks it visible and hands it back; nothing here keeps a reference to
 * it. Init must run before any of them, or the view models get a null aggregator. GetYesNoResult
 * turns a view model's Closed event into an awaitable answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using DranoVio.Data.Repositories;
using DranoVio.Events;
using DranoVio.UI.ViewModels;
using Ac21.T4RDock.Mui;
using Prism.Events;

namespace DranoVio.UI.Utils
{
    public static class ModalContentUtilities
    {
        /// <summary>
        /// Set by Init and passed into every view model these methods create.
        /// </summary>
        private static IEventAggregator _eventAggregator;

        public static void Init(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        #region ModalContent

        /// <summary>
        /// Create modal content model with given paramters for given type
        /// </summary>
        /// <returns></returns>
        public static ModalContentViewModel ShowDockUpdateMessage(bool isCriticalUpdate)
        {

            var modalContentViewModel = new ModalContentViewModel(_eventAggregator);

            modalContentViewModel.Title = MuiHelper.TranslateText("notificationUpdateAvailable", "New version available");
            modalContentViewModel.Message =   MuiHelper.TranslateText("messageUpdateAvailableForDock", "An update for TOOLS 4 BIM Dock is available!");

            // A critical update appends a second translated sentence after a space, so both
            // messages show together.
            if (isCriticalUpdate)
            {
                modalContentViewModel.Message += $" {MuiHelper.TranslateText("messageCriticalDockUpdate", "Critical update for TOOLS 4 BIM Dock is available! Activation, installation and update features have been disabled. Please update to continue using.")}";
            }

            modalContentViewModel.WindowType = ModalContentWindowType.UpdateDockMessage;
            modalContentViewModel.IsVisible = true;

            return modalContentViewModel;

        }

        public static ModalContentViewModel ShowMessage(string msg)
        {
            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                Message = msg,
                WindowType = ModalContentWindowType.MessageBox,
                IsVisible = true
            };




            return modalContentViewModel;

        }
        /// <summary>
        /// Builds the same view model as ShowMessage: a visible message box holding msg, with
        /// nothing else set.
        /// </summary>
        public static ModalContentViewModel ShowMessageAndDisable(string msg)
        {
            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                Message = msg,
                WindowType = ModalContentWindowType.MessageBox,
                IsVisible = true
            };


            return modalContentViewModel;

        }


        /// <summary>
        /// Create modal content model with given paramters for given type
        /// </summary>
        /// <returns></returns>
        public static ModalContentViewModel ShowProgress()
        {
            // No message is set; the AppDownloadProgress window type is the only content.
            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                WindowType = ModalContentWindowType.AppDownloadProgress,
                IsVisible = true
            };


            return modalContentViewModel;

        }

        /// <summary>
        /// Like ShowProgress but for the AwaitForServer window, carrying a caption message.
        /// </summary>
        public static ModalContentViewModel ShowProgressBarWaiting(string message)
        {
            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                WindowType = ModalContentWindowType.AwaitForServer,
                Message = message,
                IsVisible = true
            };
            return modalContentViewModel;
        }

        public static ModalContentViewModel ShowLoadingIntroScreen()
        {
            var modalContentViewModel = new ModalContentViewModel(_eventAggregator);

            // Location is the full path of the loaded assembly file, so this is the folder it was
            // loaded from; the Uri turns the combined path into a file URL.
            var localBase = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // welcome.htm must sit in a WelcomeWindow folder beside this assembly.
            modalContentViewModel.IntroUrl = new Uri(Path.Combine(localBase, "WelcomeWindow", "welcome.htm")).AbsoluteUri;
            // The intro texts of the web service, one a line; none when it can't be reached.
            modalContentViewModel.Message = string.Join(Environment.NewLine, new WelcomeDataRepository().GetWelcomeData() ?? new List<string>());


            modalContentViewModel.WindowType = ModalContentWindowType.LoadingIntro;
            modalContentViewModel.IsVisible = true;


            return modalContentViewModel;
        }

        public static ModalContentViewModel ShowYesNoMessage(string msg)
        {

            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                Message = msg,
                WindowType = ModalContentWindowType.YesNoMessage,
                IsVisible = true
            };

            return modalContentViewModel;

        }

        /// <summary>
        /// Same shape as ShowMessage, differing only in window type, as does
        /// ShowDeactivationMessage below.
        /// </summary>
        public static ModalContentViewModel ShowSuccessfullUpdateMessage(string msg)
        {

            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                Message = msg,
                WindowType = ModalContentWindowType.SuccessfullUpdateMessage,
                IsVisible = true
            };

            return modalContentViewModel;

        }
        public static ModalContentViewModel ShowDeactivationMessage(string msg)
        {

            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                Message = msg,
                WindowType = ModalContentWindowType.DeactivationMessage,
                IsVisible = true
            };

            return modalContentViewModel;

        }

        /// <summary>
        /// Set modal content invisible
        /// </summary>
        /// <returns></returns>
        public static ModalContentViewModel HideModalContent()
        {
            // Returns null rather than a view model with IsVisible false.
            return null;

        }

        public static ModalContentViewModel ShowDownloadProgressBar()
        {
            var modalContentViewModel = new ModalContentViewModel(_eventAggregator)
            {
                WindowType = ModalContentWindowType.DownloadProgressBar,
                IsVisible = true
            };


            return modalContentViewModel;
        }

        /// <summary>
        /// Attach before the modal closes: the task completes only when Closed fires, with the
        /// YesNoResult held at that moment; if Closed never fires, the task never completes.
        /// </summary>
        public static Task<bool> GetYesNoResult(ModalContentViewModel mcvm)
        {

            var tcs = new TaskCompletionSource<bool>();

            mcvm.Closed += () =>
            {

                tcs.SetResult(mcvm.YesNoResult);



            };

            return tcs.Task;
        }

        #endregion

    }
}
