using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Ac.Gui.Controls;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Common.UI
{
    /// <summary>
    /// Makes the host's main window the owner of a window, so it stays above the host.
    /// </summary>
    public static class RevitOwnerWindowHandler
    {
        public static void SetOwner(Window window)
        {
            new WindowInteropHelper(window).Owner = Process.GetCurrentProcess().MainWindowHandle;
        }

        public static void SetParent(Window window)
        {
            SetOwner(window);
        }
    }

    /// <summary>
    /// F1 in the window opens its help address.
    /// </summary>
    public static class WindowHelpCommand
    {
        public static void SetWindowHelpCommand(Window window, string helpUrl)
        {
            window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (s, e) => HttpLinkLauncher.OpenLink(helpUrl)));
        }
    }

    /// <summary>
    /// Closes a modeless window once the host's active document is another than when it opened.
    /// </summary>
    public class ModlessWindowDocumentChangingHelper
    {
        private readonly Window _window;
        private readonly UIApplication _uiApp;
        private readonly Document _document;

        public ModlessWindowDocumentChangingHelper(Window window, UIApplication uiApp)
        {
            _window = window;
            _uiApp = uiApp;
            _document = uiApp.ActiveUIDocument?.Document;
            _uiApp.Idling += OnIdling;
            _window.Closed += (s, e) => _uiApp.Idling -= OnIdling;
        }

        private void OnIdling(object sender, IdlingEventArgs e)
        {
            if (_uiApp.ActiveUIDocument?.Document != _document)
            {
                _uiApp.Idling -= OnIdling;
                _window.Close();
            }
        }
    }

    /// <summary>
    /// A window's last place and size, kept as an XML file in the application data folder.
    /// </summary>
    public class ConfigurableWindowSettings
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool Maximized { get; set; }

        /// <summary>
        /// The settings of the file; null when none were saved.
        /// </summary>
        public static ConfigurableWindowSettings Get(string fileName)
        {
            return ApplicationData.DeserializeXml(typeof(ConfigurableWindowSettings), fileName, true) as ConfigurableWindowSettings;
        }

        public void ApplySettings(Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = Left;
            window.Top = Top;
            window.Width = Width;
            window.Height = Height;
            window.WindowState = Maximized ? WindowState.Maximized : WindowState.Normal;
        }

        /// <summary>
        /// Closing handler of the openings configuration window: keeps its place and size.
        /// </summary>
        public static void formCutOpeningConfiguration_Closing(object sender, CancelEventArgs e)
        {
            if (sender is Window window)
            {
                Rect bounds = window.WindowState == WindowState.Normal ? new Rect(window.Left, window.Top, window.Width, window.Height) : window.RestoreBounds;
                ApplicationData.SerializeXml(new ConfigurableWindowSettings
                {
                    Left = bounds.Left,
                    Top = bounds.Top,
                    Width = bounds.Width,
                    Height = bounds.Height,
                    Maximized = window.WindowState == WindowState.Maximized
                }, "CutOpeningConfigWindowSettings.xml");
            }
        }
    }
}

namespace BraveNo.Common.UI
{
    /// <summary>
    /// Window placement.
    /// </summary>
    public static class WindowStateSettingsHelper
    {
        /// <summary>
        /// Puts the window's top-left corner at the mouse pointer.
        /// </summary>
        public static void SetFormLocationByMouse(this Window window)
        {
            System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = p.X;
            window.Top = p.Y;
        }
    }
}
