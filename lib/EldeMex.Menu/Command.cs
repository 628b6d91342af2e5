using System.Drawing;
using Autodesk.Revit.UI;

namespace EldeMex.Menu
{
    /// <summary>
    /// A ribbon command: the external command class to run from the assembly at AssemblyPath, with
    /// its texts and images, before it becomes a button.
    /// </summary>
    public class Command
    {
        public Command(string name, string text, string assemblyPath, string className)
            : this(name, text, assemblyPath, className, null)
        {
        }

        public Command(string name, string text, string assemblyPath, string className, Bitmap image)
        {
            Name = name;
            Text = text;
            AssemblyPath = assemblyPath;
            ClassName = className;
            LargeImage = image;
        }

        public string Name { get; }
        public string Text { get; }
        public string AssemblyPath { get; }
        public string ClassName { get; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public Bitmap LargeImage { get; set; }
        public Bitmap ToolTipImage { get; set; }

        /// <summary>
        /// The button made from this command, once there is one.
        /// </summary>
        public PushButton CreatedButton { get; set; }
    }

    /// <summary>
    /// A pull-down button of a panel.
    /// </summary>
    public class DropDownButton
    {
        public Bitmap LargeImage { get; set; }
    }
}
