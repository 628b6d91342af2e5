// Stand-in for the host's API (Revit): ribbon panels, buttons and dockable panes, recorded as add-ins create them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public partial class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath) { HelpType = helpType; HelpPath = helpPath; }

        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }

    public abstract partial class RibbonItemData
    {
        private object toolTipImage;
        private ContextualHelp help;

        protected RibbonItemData(string name) { Name = name; }

        public string Name { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }

        public System.Windows.Media.ImageSource ToolTipImage
        {
            get => (System.Windows.Media.ImageSource)toolTipImage;
            set => toolTipImage = value;
        }

        public void SetContextualHelp(ContextualHelp contextualHelp) { help = contextualHelp; }
        public ContextualHelp GetContextualHelp() => help;

        internal abstract RibbonItem CreateItem(RibbonPanel panel);
    }

    public abstract partial class ButtonData : RibbonItemData
    {
        private object image, largeImage;

        protected ButtonData(string name, string text) : base(name) { Text = text; }

        public string Text { get; set; }

        public System.Windows.Media.ImageSource Image
        {
            get => (System.Windows.Media.ImageSource)image;
            set => image = value;
        }

        public System.Windows.Media.ImageSource LargeImage
        {
            get => (System.Windows.Media.ImageSource)largeImage;
            set => largeImage = value;
        }
    }

    public partial class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }

        internal override RibbonItem CreateItem(RibbonPanel panel) => new PushButton(this);
    }

    public partial class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }

        internal override RibbonItem CreateItem(RibbonPanel panel) => new PulldownButton(this);
    }

    public enum RibbonItemType
    {
        PushButton = 0,
        PulldownButton = 1,
    }

    public abstract partial class RibbonItem
    {
        protected RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ItemText = (data as ButtonData)?.Text ?? data.Name;
            ToolTip = data.ToolTip;
            LongDescription = data.LongDescription;
        }

        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public abstract RibbonItemType ItemType { get; }

        public static bool operator ==(RibbonItem left, RibbonItem right) => ReferenceEquals(left, right);
        public static bool operator !=(RibbonItem left, RibbonItem right) => !ReferenceEquals(left, right);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    public abstract partial class RibbonButton : RibbonItem
    {
        private object image, largeImage;

        protected RibbonButton(ButtonData data) : base(data) { }

        public System.Windows.Media.ImageSource Image
        {
            get => (System.Windows.Media.ImageSource)image;
            set => image = value;
        }

        public System.Windows.Media.ImageSource LargeImage
        {
            get => (System.Windows.Media.ImageSource)largeImage;
            set => largeImage = value;
        }
    }

    public partial class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
            AvailabilityClassName = data.AvailabilityClassName;
        }

        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
        public override RibbonItemType ItemType => RibbonItemType.PushButton;
    }

    public partial class PulldownButton : RibbonButton
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal PulldownButton(PulldownButtonData data) : base(data) { }

        public override RibbonItemType ItemType => RibbonItemType.PulldownButton;

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            var button = new PushButton(buttonData);
            items.Add(button);
            return button;
        }

        public void AddSeparator() { }

        public IList<PushButton> GetItems() => items.OfType<PushButton>().ToList();
    }

    /// <summary>A panel on a ribbon tab; its items in the order added.</summary>
    public partial class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string tabName, string name)
        {
            TabName = tabName;
            Name = name;
            Title = name;
        }

        /// <summary>Stand-in: the tab that holds the panel.</summary>
        public string TabName { get; }
        public string Name { get; }
        public string Title { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;

        /// <summary>Stand-in: the index of the first item in the slide-out (-1 when there is none).</summary>
        public int SlideOutIndex { get; private set; } = -1;

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (items.Any(i => i.Name == itemData.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("An item named " + itemData.Name + " exists already.");
            RibbonItem item = itemData.CreateItem(this);
            items.Add(item);
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) =>
            new List<RibbonItem> { AddItem(item1), AddItem(item2) };

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) =>
            new List<RibbonItem> { AddItem(item1), AddItem(item2), AddItem(item3) };

        public void AddSeparator() { }

        public void AddSlideOut()
        {
            if (SlideOutIndex >= 0) throw new InvalidOperationException("The panel has a slide-out already.");
            SlideOutIndex = items.Count;
        }

        public IList<RibbonItem> GetItems() => items.ToList();
    }

    /// <summary>A pane id: equal when the GUIDs are.</summary>
    public partial class DockablePaneId
    {
        public DockablePaneId(Guid guid) { Guid = guid; }

        public Guid Guid { get; }

        public override bool Equals(object obj) => obj is DockablePaneId other && other.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public partial class DockablePane
    {
        internal static readonly HashSet<Guid> registered = new HashSet<Guid>();
        internal bool shown;

        internal DockablePane(DockablePaneId id, string title) { Id = id; title_ = title; }

        private readonly string title_;

        public DockablePaneId Id { get; }
        public string GetTitle() => title_;

        /// <summary>Stand-in: what the provider set up at registration.</summary>
        public DockablePaneProviderData Data { get; internal set; }

        /// <summary>Stand-in: why the provider's setup failed (null when it did not).</summary>
        public string SetupError { get; internal set; }

        public static bool PaneIsRegistered(DockablePaneId id)
        {
            lock (registered) return registered.Contains(id.Guid);
        }

        public bool IsShown() => shown;
        public void Show() { shown = true; }
        public void Hide() { shown = false; }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public partial class DockablePaneProviderData
    {
        private object frameworkElement;

        public System.Windows.FrameworkElement FrameworkElement
        {
            get => (System.Windows.FrameworkElement)frameworkElement;
            set => frameworkElement = value;
        }

        public DockablePaneState InitialState { get; set; } = new DockablePaneState();
        public bool VisibleByDefault { get; set; } = true;
    }

    public partial class DockablePaneState
    {
        public DockablePaneState() { }

        public DockPosition DockPosition { get; set; }
        public DB.Rectangle FloatingRectangle { get; private set; }

        public void SetFloatingRectangle(DB.Rectangle rect) { FloatingRectangle = rect; }
    }
}
