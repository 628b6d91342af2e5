// Stand-in for the host's API (AdWindows): the host's ribbon control, its tabs and panels.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        /// <summary>The host's main window handle (none here: no native window).</summary>
        public static IntPtr ApplicationWindow => IntPtr.Zero;

        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }

    public partial class RibbonControl
    {
        private readonly List<RibbonTab> tabs = new List<RibbonTab>();

        public IList<RibbonTab> Tabs { get { lock (tabs) return tabs.ToList(); } }
        public RibbonTab ActiveTab { get; set; }

        public RibbonTab FindTab(string id) => Tabs.FirstOrDefault(t => t.Id == id);

        internal void AddTab(string name)
        {
            lock (tabs) if (!tabs.Any(t => t.Id == name)) tabs.Add(new RibbonTab { Id = name, Title = name, Name = name });
        }

        internal void AddPanel(string tabName, string panelName)
        {
            AddTab(tabName);
            RibbonTab tab = FindTab(tabName);
            lock (tab.Panels) tab.Panels.Add(new RibbonPanel { Source = new RibbonPanelSource { Id = panelName, Title = panelName, Name = panelName } });
        }
    }

    public partial class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsActive { get; set; }
        public IList<RibbonPanel> Panels { get; } = new List<RibbonPanel>();
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public partial class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
    }
}
