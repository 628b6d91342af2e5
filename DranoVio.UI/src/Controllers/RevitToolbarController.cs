/*
 * Shows, creates or hides an app's toolbar on the Revit ribbon. It looks for a "CreateMenu" type
 * in the app's assembly and resolves its static CreateRibbon method, or Create when CreateRibbon
 * is absent. If the app's tabs and panels already exist they are only made visible; otherwise the
 * resolved method runs, and a before/after ribbon snapshot records the new panel ids and tab names
 * on the AppModel. Two entry points queue this ribbon work on RevitEventsController, while the
 * startup variant runs it at once. Afterwards the app is flagged and saved through
 * RegistryController, and apps whose short name is "Smart Browser Free" are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using DranoVio.Events;
using Ac21.MsiAppInstaller;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services;
using Ac21.T4RDock.Services.Utils;
using Ac21.Utilities;
using BraveNo.Utilities;
using Logger = Ac21.T4RDock.Services.Logger;
using Autodesk.Revit.UI;
using Prism.Events;

namespace DranoVio.UI.Controllers
{
    public class RevitToolbarController
    {
        /// <summary>
        /// Provides the queue for deferred ribbon work and the UIControlledApp handed to the
        /// reflected create methods.
        /// </summary>
        private RevitEventsController _eventsController;
        /// <summary>
        /// Saves the app's toolbar-created flag after each create or hide.
        /// </summary>
        private RegistryController _registryController;
        private IEventAggregator _eventAggregator;

        public RevitToolbarController(RevitEventsController eventsController, RegistryController registryController, IEventAggregator eventAggregator)
        {
            _eventsController = eventsController;
            _registryController = registryController;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Resolves the create method synchronously and queues the ribbon work, so the AppModel
        /// flags below change now while the ribbon changes happen later, when the queue runs.
        /// </summary>
        public void CreateToolbar(AppModel app)
        {
            MethodInfo _createRibbonMethod = null;
            MethodInfo _createMenuMethod = null;
            try
            {
                Logger.LoggerInternal.WriteLine($"{nameof(CreateToolbar)}: Creating toolbar for -{app}");
                // Apps with this short name never get a ribbon toolbar from this controller.
                if (app.AppShortName != "Smart Browser Free")
                {
                    // Loads the assembly lazily; if loading still leaves it null, only a log entry
                    // is written and the queued action later does nothing.
                    if (app.Assembly == null)
                        app.LoadAssembly();
                    if (app.Assembly != null)
                    {
                        var createMenu = app.Assembly.FindType("CreateMenu");
                        if (createMenu != null)
                        {
                            // When CreateRibbon exists, Create is never looked up, so an assembly
                            // with both uses only CreateRibbon.
                            _createRibbonMethod = createMenu.GetMethod("CreateRibbon");
                            if (_createRibbonMethod == null)
                            {
                                _createMenuMethod = createMenu.GetMethod("Create");
                            }
                            else
                            {
                                Logger.LoggerInternal.WriteLine(
                                    $"{nameof(CreateToolbar)}: Create toolbar for -{app}, create ribbon method not found.");
                            }

                            // The app is flagged visible in the ribbon as soon as a method
                            // resolves, before any ribbon item is created.
                            if (_createRibbonMethod != null || _createMenuMethod != null)
                            {
                                app.IsVisibleInRevitRibbon = true;
                            }
                        }
                        else
                        {
                            Logger.LoggerInternal.WriteLine(
                                $"{nameof(CreateToolbar)}: Create toolbar for -{app}, create menu type not found.");
                        }
                    }
                    else
                    {
                        Logger.LoggerInternal.WriteLine(
                            $"{nameof(CreateToolbar)}: Create toolbar for -{app}, assembly not found.");
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is only logged; any method resolved before the throw is still
                // used by the queued action.
                Logger.LoggerInternal.WriteLine($"Create toolbar for -{app}, failure.", e);
            }

            // Call CreateRibbon or CreateMenu method
            _eventsController.Enqueue(() =>
            {
                // Runs from the events controller queue and uses the method locals captured from
                // the lookup above. With neither method resolved, the action does nothing, not
                // even marking the app.
                if (_createRibbonMethod != null || _createMenuMethod != null)
                {
                    try
                    {
                        // Find the created ribbon tabs and panels
                        // show ribbon tabs and panels
                        // activate the first tab in the tab list

                        var tabsAndPanels = RevitRibbonUtils.Find(app.RevitToolbarTabName, app.RevitToolbarPanelName, app.AppShortName);
                        // Existing tabs and panels mean the toolbar was built before, so they are
                        // only shown again instead of running the create method a second time.
                        if (tabsAndPanels != null && tabsAndPanels.Count > 0)
                        {
                            // Each pass makes every found tab and each of its panels visible and
                            // activates the first found tab, so the result is the same as a single
                            // pass.
                            foreach (var tp in tabsAndPanels)
                            {
                                tabsAndPanels.ForEach(x => x.Item1.IsVisible = true);
                                tabsAndPanels.ForEach(x => x.Item2.ForEach(rp => rp.IsVisible = true));
                                Autodesk.Windows.ComponentManager.Ribbon.ActiveTab = tabsAndPanels.FirstOrDefault()
                                    .Item1;
                            }
                        }
                        else
                        {
                            if (_createRibbonMethod != null || _createMenuMethod != null)
                            {
                                // Takes the ribbon snapshot before the create call, so the later
                                // difference holds only what that call added.
                                var tabAndPanelsBefore = RevitRibbonUtils.CollectCurrentTabNamesAndPanelIds();

                                if (_createRibbonMethod != null)
                                {
                                    // CreateRibbon gets four arguments (UIControlledApp, tab name,
                                    // Guid, Name), while Create gets only the UIControlledApp; a
                                    // null target means both must be static.
                                    _createRibbonMethod.Invoke(null, new object[]
                                    {
                                        _eventsController.UiControlledApp, app.RevitToolbarTabName, app.Guid,
                                        app.Name
                                    });
                                }
                                else if (_createMenuMethod != null)
                                {
                                    _createMenuMethod.Invoke(null, new object[] { _eventsController.UiControlledApp });
                                }

                                // With an empty or null snapshot no difference is computed, so the
                                // app keeps its old tab and panel names.
                                if (tabAndPanelsBefore != null && tabAndPanelsBefore.Count > 0)
                                {
                                    var tabsAndPanelsDifference =
                                        RevitRibbonUtils.CollectDifferenceTabNamesAndPanelIds(tabAndPanelsBefore);
                                    if (tabsAndPanelsDifference != null && tabsAndPanelsDifference.Count > 0)
                                    {
                                        // Collects panel ids across all new tabs without
                                        // duplicates, keeping first-seen order; for {TabA: [p1,
                                        // p2], TabB: [p2, p3]} this gives [p1, p2, p3].
                                        List<string> panels = new List<string>();
                                        foreach (var kv in tabsAndPanelsDifference)
                                        {
                                            foreach (var panelId in kv.Value)
                                            {
                                                if (!panels.Any(x => x == panelId))
                                                {
                                                    panels.Add(panelId);
                                                }
                                            }
                                        }

                                        if (panels != null && panels.Count > 0)
                                        {
                                            // Builds exactly three entries: the joined panel ids,
                                            // then the joined tab names twice; for the example
                                            // above this gives ["p1;;;p2;;;p3", "TabA;;;TabB",
                                            // "TabA;;;TabB"], and SetCreatedToolbarInfo uses the
                                            // third entry as the fallback tab name.
                                            List<string> panelAndTabNames = new List<string>();
                                            panelAndTabNames.Add(string.Join(";;;", panels.ToArray()));
                                            panelAndTabNames.Add(string.Join(";;;",
                                                tabsAndPanelsDifference.Keys.ToArray()));
                                            panelAndTabNames.Add(string.Join(";;;",
                                                tabsAndPanelsDifference.Keys.ToArray()));
                                            if (!CollectionUtils.IsNullOrEmptyIList(panelAndTabNames))
                                            {
                                                SetCreatedToolbarInfo(panelAndTabNames, app);
                                            }
                                        }
                                    }
                                }
                            }


                            // activate the first tab in the tab list
                            tabsAndPanels = RevitRibbonUtils.Find(app.RevitToolbarTabName, app.RevitToolbarPanelName,
                                app.AppShortName);
                            // Searches again with the tab and panel names that
                            // SetCreatedToolbarInfo may just have replaced, so the first tab found
                            // after creation is activated.
                            if (tabsAndPanels != null && tabsAndPanels.Count > 0)
                            {
                                Autodesk.Windows.ComponentManager.Ribbon.ActiveTab = tabsAndPanels.FirstOrDefault()
                                    .Item1;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors from finding, creating or showing the ribbon items are logged and
                        // also shown to the user in a message box.
                        Logger.LoggerInternal.WriteLine(e);
                        MessageBox.Show(e.Message);
                    }

                    // Runs after the try/catch, so the app is flagged as created and saved even
                    // when the ribbon step threw.
                    app.CreateRevitToolbar = true;
                    _registryController.SetAppToolbarCreated(app);
                }
            });
        }

        /// <summary>
        /// Works like CreateToolbar, including the queueing and the flags, but never changes the
        /// ribbon's active tab.
        /// </summary>
        public void CreateToolbarWithoutActivatingTab(AppModel app)
        {
            MethodInfo _createRibbonMethod = null;
            MethodInfo _createMenuMethod = null;
            try
            {
                Logger.LoggerInternal.WriteLine($"{nameof(CreateToolbarWithoutActivatingTab)}: Creating toolbar for -{app}");
                if (app.AppShortName != "Smart Browser Free")
                {
                    if (app.Assembly == null)
                        app.LoadAssembly();
                    if (app.Assembly != null)
                    {
                        var createMenu = app.Assembly.FindType("CreateMenu");
                        if (createMenu != null)
                        {
                            _createRibbonMethod = createMenu.GetMethod("CreateRibbon");
                            if (_createRibbonMethod == null)
                            {
                                _createMenuMethod = createMenu.GetMethod("Create");
                            }
                            else
                            {
                                Logger.LoggerInternal.WriteLine(
                                    $"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, create ribbon method not found.");
                            }

                            if (_createRibbonMethod != null || _createMenuMethod != null)
                            {
                                app.IsVisibleInRevitRibbon = true;
                            }
                        }
                        else
                        {
                            Logger.LoggerInternal.WriteLine(
                                $"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, create menu type not found.");
                        }
                    }
                    else
                    {
                        Logger.LoggerInternal.WriteLine(
                            $"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, assembly not found.");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LoggerInternal.WriteLine($"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, failure.", e);
            }

            // Call CreateRibbon or CreateMenu method
            _eventsController.Enqueue(() =>
            {
                // Deferred through the events queue like CreateToolbar; without a resolved method
                // nothing is shown, created or saved.
                if (_createRibbonMethod != null || _createMenuMethod != null)
                {
                    try
                    {
                        // Find the created ribbon tabs and panels
                        // show ribbon tabs and panels

                        var tabsAndPanels = RevitRibbonUtils.Find(app.RevitToolbarTabName, app.RevitToolbarPanelName, app.AppShortName);
                        // Already existing tabs and panels are only made visible, and the active
                        // tab stays as it was.
                        if (tabsAndPanels != null && tabsAndPanels.Count > 0)
                        {
                            foreach (var tp in tabsAndPanels)
                            {
                                tabsAndPanels.ForEach(x => x.Item1.IsVisible = true);
                                tabsAndPanels.ForEach(x => x.Item2.ForEach(rp => rp.IsVisible = true));
                            }
                        }
                        else
                        {
                            if (_createRibbonMethod != null || _createMenuMethod != null)
                            {
                                // Snapshot before the create call, as in CreateToolbar, so only
                                // the items it adds are recorded.
                                var tabAndPanelsBefore = RevitRibbonUtils.CollectCurrentTabNamesAndPanelIds();

                                if (_createRibbonMethod != null)
                                {
                                    _createRibbonMethod.Invoke(null, new object[]
                                    {
                                        _eventsController.UiControlledApp, app.RevitToolbarTabName, app.Guid,
                                        app.Name
                                    });
                                }
                                else if (_createMenuMethod != null)
                                {
                                    _createMenuMethod.Invoke(null, new object[] { _eventsController.UiControlledApp });
                                }

                                if (tabAndPanelsBefore != null && tabAndPanelsBefore.Count > 0)
                                {
                                    var tabsAndPanelsDifference =
                                        RevitRibbonUtils.CollectDifferenceTabNamesAndPanelIds(tabAndPanelsBefore);
                                    if (tabsAndPanelsDifference != null && tabsAndPanelsDifference.Count > 0)
                                    {
                                        List<string> panels = new List<string>();
                                        foreach (var kv in tabsAndPanelsDifference)
                                        {
                                            foreach (var panelId in kv.Value)
                                            {
                                                if (!panels.Any(x => x == panelId))
                                                {
                                                    panels.Add(panelId);
                                                }
                                            }
                                        }

                                        // Records panel ids and tab names in the same three-entry
                                        // layout as CreateToolbar.
                                        if (panels != null && panels.Count > 0)
                                        {
                                            List<string> panelAndTabNames = new List<string>();
                                            panelAndTabNames.Add(string.Join(";;;", panels.ToArray()));
                                            panelAndTabNames.Add(string.Join(";;;",
                                                tabsAndPanelsDifference.Keys.ToArray()));
                                            panelAndTabNames.Add(string.Join(";;;",
                                                tabsAndPanelsDifference.Keys.ToArray()));
                                            if (!CollectionUtils.IsNullOrEmptyIList(panelAndTabNames))
                                            {
                                                SetCreatedToolbarInfo(panelAndTabNames, app);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.LoggerInternal.WriteLine(e);
                        MessageBox.Show(e.Message);
                    }

                    // Also runs after a caught failure, so the created flag is saved regardless of
                    // the ribbon outcome.
                    app.CreateRevitToolbar = true;
                    _registryController.SetAppToolbarCreated(app);
                }
            });
        }

        /// <summary>
        /// Runs the ribbon work at once on the calling thread instead of queueing it, so
        /// _eventsController.UiControlledApp must already be set when this is called.
        /// </summary>
        public void CreateToolbarWithoutActivatingTabOnStartUp(AppModel app)
        {
            MethodInfo _createRibbonMethod = null;
            MethodInfo _createMenuMethod = null;
            try
            {
                Logger.LoggerInternal.WriteLine($"{nameof(CreateToolbarWithoutActivatingTab)}: Creating toolbar for -{app}");
                // The skip is an early return here, and the initial log line is written before it,
                // even for the skipped app.
                if (app.AppShortName == "Smart Browser Free") return;
                if (app.Assembly == null)
                    app.LoadAssembly();
                if (app.Assembly != null)
                {
                    var createMenu = app.Assembly.FindType("CreateMenu");
                    if (createMenu != null)
                    {
                        _createRibbonMethod = createMenu.GetMethod("CreateRibbon");
                        if (_createRibbonMethod == null)
                        {
                            _createMenuMethod = createMenu.GetMethod("Create");
                        }
                        else
                        {
                            Logger.LoggerInternal.WriteLine(
                                $"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, create ribbon method not found.");
                        }

                        if (_createRibbonMethod != null || _createMenuMethod != null)
                        {
                            app.IsVisibleInRevitRibbon = true;
                        }
                    }
                    else
                    {
                        Logger.LoggerInternal.WriteLine(
                            $"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, create menu type not found.");
                    }
                }
                else
                {
                    Logger.LoggerInternal.WriteLine(
                        $"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, assembly not found.");
                }
            }
            catch (Exception e)
            {
                Logger.LoggerInternal.WriteLine($"{nameof(CreateToolbarWithoutActivatingTab)}: Create toolbar for -{app}, failure.", e);
            }

            // call CreateRibbon or CreateMenu method directly on startup
            if (_createRibbonMethod != null || _createMenuMethod != null)
            {
                try
                {
                    // Find the created ribbon tabs and panels
                    // show ribbon tabs and panels

                    var tabsAndPanels = RevitRibbonUtils.Find(app.RevitToolbarTabName, app.RevitToolbarPanelName, app.AppShortName);
                    if (tabsAndPanels != null && tabsAndPanels.Count > 0)
                    {
                        foreach (var tp in tabsAndPanels)
                        {
                            tabsAndPanels.ForEach(x => x.Item1.IsVisible = true);
                            tabsAndPanels.ForEach(x => x.Item2.ForEach(rp => rp.IsVisible = true));
                        }
                    }
                    else
                    {
                        if (_createRibbonMethod != null || _createMenuMethod != null)
                        {
                            // Same snapshot, create and record steps as the queued variants, with
                            // CreateRibbon preferred over Create.
                            var tabAndPanelsBefore = RevitRibbonUtils.CollectCurrentTabNamesAndPanelIds();

                            if (_createRibbonMethod != null)
                            {
                                _createRibbonMethod.Invoke(null, new object[]
                                {
                                        _eventsController.UiControlledApp, app.RevitToolbarTabName, app.Guid,
                                        app.Name
                                });
                            }
                            else if (_createMenuMethod != null)
                            {
                                _createMenuMethod.Invoke(null, new object[] { _eventsController.UiControlledApp });
                            }

                            if (tabAndPanelsBefore != null && tabAndPanelsBefore.Count > 0)
                            {
                                var tabsAndPanelsDifference =
                                    RevitRibbonUtils.CollectDifferenceTabNamesAndPanelIds(tabAndPanelsBefore);
                                if (tabsAndPanelsDifference != null && tabsAndPanelsDifference.Count > 0)
                                {
                                    List<string> panels = new List<string>();
                                    foreach (var kv in tabsAndPanelsDifference)
                                    {
                                        foreach (var panelId in kv.Value)
                                        {
                                            if (!panels.Any(x => x == panelId))
                                            {
                                                panels.Add(panelId);
                                            }
                                        }
                                    }

                                    if (panels != null && panels.Count > 0)
                                    {
                                        List<string> panelAndTabNames = new List<string>();
                                        panelAndTabNames.Add(string.Join(";;;", panels.ToArray()));
                                        panelAndTabNames.Add(string.Join(";;;",
                                            tabsAndPanelsDifference.Keys.ToArray()));
                                        panelAndTabNames.Add(string.Join(";;;",
                                            tabsAndPanelsDifference.Keys.ToArray()));
                                        if (!CollectionUtils.IsNullOrEmptyIList(panelAndTabNames))
                                        {
                                            SetCreatedToolbarInfo(panelAndTabNames, app);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Unlike the queued variants these lines sit inside the try, so a throw in the
                    // ribbon step leaves the app unflagged and unsaved.
                    app.CreateRevitToolbar = true;
                    _registryController.SetAppToolbarCreated(app);
                }
                catch (Exception e)
                {
                    Logger.LoggerInternal.WriteLine(e);
                    MessageBox.Show(e.Message);
                }
            }
        }

        /// <summary>
        /// Toggles the toolbar: a fully visible toolbar is hidden, and any other state, including
        /// not found or partly hidden, leads to CreateToolbar.
        /// </summary>
        public void CreateOrHideToolbar(AppModel app)
        {
            try
            {
                if (app.AppShortName == "Smart Browser Free") return;
                if (IsRibbonVisible(app))
                {
                    HideToolbar(app);
                }
                else
                {
                    CreateToolbar(app);
                }
            }
            catch (Exception e)
            {
                Logger.LoggerInternal.WriteLine(e);
            }
        }

        /// <summary>
        /// Acts only when IsRibbonVisible reports the toolbar fully visible; otherwise the flags
        /// and registry are left unchanged.
        /// </summary>
        public void HideToolbar(AppModel app)
        {
            try
            {
                if (IsRibbonVisible(app))
                {
                    var tabsAndPanels = RevitRibbonUtils.Find(app.RevitToolbarTabName, app.RevitToolbarPanelName, app.AppShortName);
                    if (tabsAndPanels != null && tabsAndPanels.Count > 0)
                    {
                        foreach (var tp in tabsAndPanels)
                        {
                            // Hides only the panels that Find returned for this app.
                            tp.Item2.ForEach(p => p.IsVisible = false);
                            // Counts all visible panels of the tab, including other panels, so the
                            // tab is hidden only when nothing visible remains on it.
                            if (tp.Item1.Panels.Count(x => x.IsVisible) == 0)
                            {
                                tp.Item1.IsVisible = false;
                            }
                        }
                    }

                    // Clears both flags and saves them through the same registry call that create
                    // uses, which now stores the false state.
                    app.CreateRevitToolbar = false;
                    app.IsVisibleInRevitRibbon = false;
                    _registryController.SetAppToolbarCreated(app);
                }
            }
            catch (Exception e)
            {
                Logger.LoggerInternal.WriteLine(e);
            }
        }

        /// <summary>
        /// Returns true only when Find returns at least one tab-panel pair and every panel in every
        /// pair is visible. A null or empty result, or an exception, gives false. A pair with
        /// panels [visible, hidden] gives false, and a pair with no panels counts as visible.
        /// </summary>
        private bool IsRibbonVisible(AppModel app)
        {
            var isRibbonVisible = false;
            try
            {
                var tabsAndPanels = RevitRibbonUtils.Find(app.RevitToolbarTabName, app.RevitToolbarPanelName, app.AppShortName);
                if (tabsAndPanels != null && tabsAndPanels.Count > 0)
                {
                    isRibbonVisible = tabsAndPanels.All(x => x.Item2.All(p => p.IsVisible));
                }
            }
            catch (Exception e)
            {
                Logger.LoggerInternal.WriteLine(e);
            }

            return isRibbonVisible;
        }

        /// <summary>
        /// Copies the joined panel ids into RevitToolbarPanelName and the joined tab names into
        /// RevitToolbarTabName. Index 2 is read only when index 1 is blank. A list with one entry
        /// passes the count check, and then index 1 throws ArgumentOutOfRangeException, which is
        /// logged after the panel name has already been changed.
        /// </summary>
        private void SetCreatedToolbarInfo(List<string> panelAndTabNames, AppModel app)
        {
            try
            {
                if (panelAndTabNames != null && panelAndTabNames.Count > 0)
                {
                    app.RevitToolbarPanelName = panelAndTabNames[0];
                    app.RevitToolbarTabName = panelAndTabNames[1];
                    if (string.IsNullOrWhiteSpace(app.RevitToolbarTabName))
                    {
                        app.RevitToolbarTabName = panelAndTabNames[2];
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LoggerInternal.WriteLine(e);
            }
        }
    }
}
