// Stand-in for the host's API (Revit): the add-in shell (applications, commands, UI application and document, events).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public partial class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }

        public UIApplication Application { get; }
        public IDictionary<string, string> JournalData { get; set; } = new Dictionary<string, string>();
        public View View => Application.ActiveUIDocument?.ActiveView;
    }

    /// <summary>The running host's UI: the active document, dockable panes and the Idling and dialog events.</summary>
    public partial class UIApplication
    {
        internal readonly Dictionary<Guid, DockablePane> panes = new Dictionary<Guid, DockablePane>();

        public UIApplication(ApplicationServices.Application application) { Application = application; }

        public ApplicationServices.Application Application { get; }

        /// <summary>The active document (the example host sets it when it opens a model).</summary>
        public UIDocument ActiveUIDocument { get; set; }

        public event EventHandler<IdlingEventArgs> Idling;
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;

        public UIDocument OpenAndActivateDocument(string fileName)
        {
            ActiveUIDocument = new UIDocument(Application.OpenDocumentFile(fileName));
            return ActiveUIDocument;
        }

        public DockablePane GetDockablePane(DockablePaneId id) =>
            panes.TryGetValue(id.Guid, out DockablePane pane) ? pane : throw new InvalidOperationException("The dockable pane is not registered.");

        /// <summary>The panes that add-ins registered (stand-in: for the host's report).</summary>
        public IList<DockablePane> RegisteredDockablePanes => panes.Values.ToList();

        /// <summary>
        /// Stand-in: one idle moment of the host. Runs the external events raised since the last one, then the Idling handlers.
        /// Returns whether more work is waiting (an event raised meanwhile, or a handler asked to be raised again at once).
        /// </summary>
        public bool RaiseIdling()
        {
            foreach (ExternalEvent raised in ExternalEvent.TakePending()) raised.Run(this);
            var args = new IdlingEventArgs();
            Idling?.Invoke(this, args);
            return args.RaiseWithoutDelay || ExternalEvent.HasPending;
        }

        /// <summary>Stand-in: a host dialog about to show; handlers may override its result.</summary>
        public int RaiseDialogBoxShowing(string dialogId, string message)
        {
            var args = new DialogBoxShowingEventArgs(dialogId, message);
            DialogBoxShowing?.Invoke(this, args);
            return args.OverriddenResult;
        }
    }

    /// <summary>What an add-in's OnStartup gets: ribbon, dockable panes and the Idling event, recorded for the host.</summary>
    public partial class UIControlledApplication
    {
        internal readonly List<string> tabs = new List<string>();
        internal readonly List<RibbonPanel> panels = new List<RibbonPanel>();
        internal const string AddInsTab = "Add-Ins";

        public UIControlledApplication(UIApplication application)
        {
            UIApplication = application;
            ControlledApplication = new ApplicationServices.ControlledApplication(application.Application);
        }

        /// <summary>Stand-in: the running UI application behind this one.</summary>
        public UIApplication UIApplication { get; }

        public ApplicationServices.ControlledApplication ControlledApplication { get; }

        public event EventHandler<IdlingEventArgs> Idling
        {
            add => UIApplication.Idling += value;
            remove => UIApplication.Idling -= value;
        }

        public void CreateRibbonTab(string tabName)
        {
            if (tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A tab named " + tabName + " exists already.");
            tabs.Add(tabName);
            Autodesk.Windows.ComponentManager.Ribbon.AddTab(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel(AddInsTab, panelName);

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != AddInsTab && !tabs.Contains(tabName)) throw new Autodesk.Revit.Exceptions.ArgumentException("No tab named " + tabName + ".");
            if (panels.Any(p => p.TabName == tabName && p.Name == panelName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A panel named " + panelName + " exists already.");
            var panel = new RibbonPanel(tabName, panelName);
            panels.Add(panel);
            Autodesk.Windows.ComponentManager.Ribbon.AddPanel(tabName, panelName);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels() => GetRibbonPanels(AddInsTab);

        public List<RibbonPanel> GetRibbonPanels(string tabName) => panels.Where(p => p.TabName == tabName).ToList();

        /// <summary>Stand-in: the tabs created, in order (for the host's report).</summary>
        public IList<string> RibbonTabNames => tabs.ToList();

        /// <summary>Registers the pane and lets its provider set it up now.</summary>
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (UIApplication.panes.ContainsKey(id.Guid)) throw new Autodesk.Revit.Exceptions.ArgumentException("The pane is registered already.");
            var pane = new DockablePane(id, title);
            var data = new DockablePaneProviderData();
            try
            {
                provider.SetupDockablePane(data);
                pane.shown = data.VisibleByDefault;
            }
            catch (Exception e)
            {
                // The provider's setup may name WPF types, which cannot load where WPF does not run.
                pane.SetupError = e.GetType().Name + ": " + e.Message;
            }
            pane.Data = data;
            UIApplication.panes[id.Guid] = pane;
            lock (DockablePane.registered) DockablePane.registered.Add(id.Guid);
        }
    }

    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(document);
        }

        public Document Document { get; }
        public View ActiveView => Document.ActiveView;
        public Selection.Selection Selection { get; }

        /// <summary>Stand-in: the ids last shown with ShowElements.</summary>
        public ICollection<ElementId> ShownElementIds { get; private set; } = new List<ElementId>();

        /// <summary>Stand-in: the type last posted for placement.</summary>
        public ElementType PostedPlacementType { get; private set; }

        public void ShowElements(Element element) => ShowElements(new List<ElementId> { element.Id });
        public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });
        public void ShowElements(ICollection<ElementId> elementIds) { ShownElementIds = elementIds.ToList(); }

        public void PostRequestForElementTypePlacement(ElementType elementType) { PostedPlacementType = elementType; }

        public void RefreshActiveView() { }
    }

    /// <summary>An event raised by an add-in from outside the API context; its handler runs at the host's next idle moment.</summary>
    public partial class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }

        public bool IsPending { get { lock (pending) return pending.Contains(this); } }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);

        public ExternalEventRequest Raise()
        {
            lock (pending)
            {
                if (pending.Contains(this)) return ExternalEventRequest.Pending;
                pending.Add(this);
                return ExternalEventRequest.Accepted;
            }
        }

        internal static bool HasPending { get { lock (pending) return pending.Count > 0; } }

        internal static List<ExternalEvent> TakePending()
        {
            lock (pending)
            {
                var taken = pending.ToList();
                pending.Clear();
                return taken;
            }
        }

        internal void Run(UIApplication application) => handler.Execute(application);

        public void Dispose()
        {
            lock (pending) pending.Remove(this);
        }
    }

    /// <summary>The host's message box: records and prints the message instead of showing it.</summary>
    public partial class TaskDialog
    {
        private static readonly List<string> shown = new List<string>();

        /// <summary>Stand-in: the messages shown so far ("title: instruction").</summary>
        public static IList<string> Shown { get { lock (shown) return shown.ToList(); } }

        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            lock (shown) shown.Add(title + ": " + mainInstruction);
            Console.WriteLine("[TaskDialog] " + title + ": " + mainInstruction);
            return TaskDialogResult.Close;
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class RevitAPIEventArgs : EventArgs { }

    public partial class IdlingEventArgs : RevitAPIEventArgs
    {
        internal bool RaiseWithoutDelay { get; private set; }

        public void SetRaiseWithoutDelay() { RaiseWithoutDelay = true; }
    }

    public partial class DialogBoxShowingEventArgs : RevitAPIEventArgs
    {
        internal DialogBoxShowingEventArgs(string dialogId, string message) { DialogId = dialogId; Message = message; }

        public string DialogId { get; }

        /// <summary>Stand-in: the dialog's text.</summary>
        public string Message { get; }

        internal int OverriddenResult { get; private set; }

        public bool OverrideResult(int resultCode)
        {
            OverriddenResult = resultCode;
            return true;
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        private readonly Document document;
        private List<ElementId> ids = new List<ElementId>();

        internal Selection(Document document) { this.document = document; }

        public ICollection<ElementId> GetElementIds() => ids.Where(id => document.GetElement(id) != null).ToList();

        public void SetElementIds(ICollection<ElementId> elementIds) { ids = elementIds.ToList(); }
    }
}
