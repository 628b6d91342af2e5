/*
 * Keeps a ribbon button's caption and icon in step with whether one dockable pane is shown. The
 * button has two looks: the primary text and icon while the state is VISIBLE, and the secondary
 * pair while it is HIDDEN. A handler on the application's Idling event stores the UIApplication.
 * When the pane's real visibility disagrees with the stored state, that handler resyncs the state
 * and the button. The methods that read, show or hide the pane act only after that handler has run
 * once, because it is the only place the UIApplication is obtained.
 */
using Ac.Mui;
using BraveNo.Utilities;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace BraveNo.Common.UI.RevitMenuItems
{
    public class DockablePaneToggleButton
    {
        /// <summary>
        /// Set only in the Idling handler and null until the first idling event, so the methods
        /// that read, show or hide the pane do nothing before then.
        /// </summary>
        UIApplication _uiaApp;
        public DockablePaneId _dockablePaneId;
        RibbonButton _button;

        string _buttonText;
        Bitmap _icon;
        string _secondaryButtonText;
        Bitmap _secondaryIcon;
        /// <summary>
        /// VISIBLE selects the primary text and icon, and HIDDEN selects the secondary ones.
        /// </summary>
        private ToggleStatus _toggleState = ToggleStatus.VISIBLE;

        public DockablePaneToggleButton(DockablePaneId dockablePaneId, RibbonButton button, Bitmap icon, string buttonText,
            Bitmap secondaryIcon, string secondaryButtonText, ToggleStatus toggleState)
        {
            _dockablePaneId = dockablePaneId;
            _button = button;
            _icon = icon;
            _buttonText = buttonText;
            _secondaryIcon = secondaryIcon;
            _secondaryButtonText = secondaryButtonText;

            // The button is not redrawn here, so the caller must create the button already
            // matching the given state.
            _toggleState = toggleState;
        }

        public void RegisterEvents(UIControlledApplication uiApp)
        {
            uiApp.Idling += new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(application_Idling);
        }

        public void UnRegisterEvents(UIControlledApplication uiApp)
        {
            // Removal works because a delegate to the same method on the same instance compares
            // equal to the one that was added.
            uiApp.Idling -= new EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs>(application_Idling);
        }

        public ToggleStatus ToggleState
        {
            get { return _toggleState; }
            // Setting the property also redraws the button, unlike assigning the field directly.
            set { _toggleState = value; SwitchButtonContent(); }
        }

        /// <summary>
        /// Flips only the stored state and the button's look; ToggleDockVisibility shows or hides
        /// the pane itself.
        /// </summary>
        public void Toggle()
        {
            if (_toggleState == ToggleStatus.HIDDEN)
            {
                _toggleState = ToggleStatus.VISIBLE;
                SwitchButtonContent();
            }
            else
            {
                _toggleState = ToggleStatus.HIDDEN;
                SwitchButtonContent();
            }
        }

        public void SwitchButtonContent()
        {
            if (_toggleState == ToggleStatus.HIDDEN)
            {
                _button.ItemText = _secondaryButtonText;
                // The same bitmap is converted for both the large and the small image.
                _button.LargeImage = ImageUtils.ConvertImageSource(_secondaryIcon);
                _button.Image = ImageUtils.ConvertImageSource(_secondaryIcon);
            }
            else
            {
                _button.ItemText = _buttonText;
                _button.LargeImage = ImageUtils.ConvertImageSource(_icon);
                _button.Image = ImageUtils.ConvertImageSource(_icon);
            }
        }

        public void ToggleStatusDependentOnDockVisibility()
        {

            // Any failure from the Revit calls is swallowed, which leaves the state and the button
            // as they were.
            try
            {
                if(_uiaApp != null)
                {
                    DockablePane dockablePane = _uiaApp.GetDockablePane(_dockablePaneId);

                    //if we can get the dockable panel and its visible
                    if (dockablePane?.IsShown() ?? false)
                    {
                        _toggleState = ToggleStatus.VISIBLE;
                    }
                    //else if we can get the dockable panel and it's not visible
                    else
                    {
                        _toggleState = ToggleStatus.HIDDEN;
                    }
                    SwitchButtonContent();
                }
            }
            catch
            {
            }
        }

        public void ToggleDockVisibility()
        {
            try
            {
                if (_uiaApp != null)
                {
                    DockablePane dockablePane = _uiaApp.GetDockablePane(_dockablePaneId);
                    // When the pane lookup returns null, neither branch does anything.
                    if (dockablePane?.IsShown() == true)
                    {
                        dockablePane.Hide();
                    }
                    else
                    {
                        //if dock is not visible, make it visible again
                        dockablePane?.Show();
                    }
                }
            }
            catch
            {
            }
        }

        #region Events

        void application_Idling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs args)
        {
            try
            {
                var uiapp = sender as UIApplication;
                if (uiapp != null)
                {
                    // Keeps the latest UIApplication for the other pane methods.
                    _uiaApp = uiapp;
                    // Nothing is synced while no document is active.
                    if (_uiaApp.ActiveUIDocument != null)
                    {
                        // Checked first so that GetDockablePane is only asked for a registered
                        // pane.
                        if (Autodesk.Revit.UI.DockablePane.PaneIsRegistered(_dockablePaneId))
                        {
                            DockablePane dockablePane = _uiaApp.GetDockablePane(_dockablePaneId);
                            if (dockablePane != null)
                            {
                                var isPaneShown = dockablePane.IsShown();

                                // Example: the user closes the pane with its own close control
                                // while the state is VISIBLE. IsShown is then false, so the state
                                // becomes HIDDEN and the button switches to the secondary caption
                                // and icon. When the states already match, an idle pass does no
                                // work.
                                if ((isPaneShown && ToggleState == ToggleStatus.HIDDEN)
                                    || (!isPaneShown && ToggleState == ToggleStatus.VISIBLE) )
                                {
                                    ToggleStatusDependentOnDockVisibility();
                                }
                            }
                        }
                    }
                }
            }

            catch
            {
            }
        }

        #endregion
    }
}
