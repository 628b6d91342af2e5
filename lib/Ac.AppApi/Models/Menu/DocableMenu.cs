using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ac.AppApi.Models.Menu
{
    /// <summary>
    /// An add-in's menu in the dock: groups of commands, shown in the order they were added. It is
    /// handed across application domains, so every part is serializable.
    /// </summary>
    [Serializable]
    public class DocableMenu
    {
        public List<DocableMenuGroup> MenuGroups { get; } = new List<DocableMenuGroup>();
    }

    [Serializable]
    public class DocableMenuGroup
    {
        public MenuGroupDefinition Definition { get; } = new MenuGroupDefinition();
        public List<DockableMenuItem> MenuItems { get; } = new List<DockableMenuItem>();
    }

    [Serializable]
    public class MenuGroupDefinition
    {
        public string Text { get; set; }
    }

    /// <summary>
    /// A command of the menu: the external command class to run from the assembly at AssemblyPath.
    /// </summary>
    [Serializable]
    public class DockableMenuItem
    {
        public DockableMenuItem(string name, string text, string assemblyPath, string className)
            : this(name, text, assemblyPath, className, null)
        {
        }

        public DockableMenuItem(string name, string text, string assemblyPath, string className, Bitmap image)
        {
            Name = name;
            Text = text;
            AssemblyPath = assemblyPath;
            ClassName = className;
            Image = image;
        }

        public string Name { get; }
        public string Text { get; }
        public string AssemblyPath { get; }
        public string ClassName { get; }
        public Bitmap Image { get; }
    }
}
