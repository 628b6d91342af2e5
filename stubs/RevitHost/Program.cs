// The example host: plays the host's part for an add-in on the API stand-in (stubs/RevitAPI).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class Program
    {
        private const string Usage =
            "usage: RevitHost <manifest.addin> [--model <file>] [--command <full class name>] [--save <file>]\n" +
            "  Loads the add-ins the manifest names, calls each application's OnStartup and prints the ribbon it built,\n" +
            "  opens the model (the API stand-in's XML model file) as the active document, runs the command,\n" +
            "  raises Idling until queued work is done, saves the model and calls OnShutdown.";

        /// <summary>At most this many idle moments are raised after startup and after the command.</summary>
        private const int IdlingLimit = 100;

        public static int Main(string[] args)
        {
            if (args.Length == 0 || args[0].StartsWith("--"))
            {
                Console.WriteLine(Usage);
                return 1;
            }
            string manifest = args[0], model = Option(args, "--model"), command = Option(args, "--command"), save = Option(args, "--save");

            var uiApplication = new UIApplication(new Application());
            var controlled = new UIControlledApplication(uiApplication);
            var applications = new List<IExternalApplication>();
            var commands = new Dictionary<string, Type>();
            foreach (XElement addIn in XDocument.Load(manifest).Root.Elements("AddIn"))
            {
                string assemblyPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(manifest)), ((string)addIn.Element("Assembly")).Replace('\\', Path.DirectorySeparatorChar));
                string className = (string)addIn.Element("FullClassName");
                Type type = Assembly.LoadFrom(assemblyPath).GetType(className, true);
                if ((string)addIn.Attribute("Type") == "Command")
                {
                    commands[className] = type;
                    continue;
                }
                var application = (IExternalApplication)Activator.CreateInstance(type);
                try
                {
                    Result started = application.OnStartup(controlled);
                    Console.WriteLine("OnStartup " + className + ": " + started);
                    applications.Add(application);
                }
                catch (Exception e)
                {
                    // As the host does, an add-in whose start throws is reported and not loaded.
                    Console.WriteLine("OnStartup " + className + ": failed with " + e.GetType().Name + ": " + e.Message);
                }
            }
            PrintRibbon(controlled, uiApplication);
            Idle(uiApplication);

            if (model != null)
            {
                uiApplication.OpenAndActivateDocument(model);
                Console.WriteLine("Model: " + uiApplication.ActiveUIDocument.Document.Title);
            }
            if (command != null)
            {
                Type type = commands.TryGetValue(command, out Type known) ? known
                    : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(command)).FirstOrDefault(t => t != null)
                    ?? throw new ArgumentException("No command class " + command + " in the loaded add-ins.");
                var external = (IExternalCommand)Activator.CreateInstance(type);
                string message = "";
                Result result = external.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
                Console.WriteLine("Command " + command + ": " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
                Idle(uiApplication);
            }
            if (save != null)
            {
                uiApplication.ActiveUIDocument.Document.SaveAs(save, new SaveAsOptions { OverwriteExistingFile = true });
                Console.WriteLine("Saved: " + save);
            }
            foreach (IExternalApplication application in applications)
            {
                try
                {
                    Console.WriteLine("OnShutdown " + application.GetType().FullName + ": " + application.OnShutdown(controlled));
                }
                catch (Exception e)
                {
                    // Reported as a throwing start is; the other add-ins still shut down.
                    Console.WriteLine("OnShutdown " + application.GetType().FullName + ": failed with " + e.GetType().Name + ": " + e.Message);
                }
            }
            return 0;
        }

        private static string Option(string[] args, string name)
        {
            int index = Array.IndexOf(args, name);
            return index > 0 && index + 1 < args.Length ? args[index + 1] : null;
        }

        /// <summary>Raises Idling until nothing more is queued (bounded).</summary>
        private static void Idle(UIApplication application)
        {
            int raised = 1;
            while (application.RaiseIdling() && raised < IdlingLimit) raised++;
            if (raised == IdlingLimit) Console.WriteLine("Idling: still busy after " + IdlingLimit + " idle moments");
        }

        private static void PrintRibbon(UIControlledApplication application, UIApplication uiApplication)
        {
            foreach (string tab in application.RibbonTabNames.Concat(new[] { "Add-Ins" }).Distinct())
                foreach (RibbonPanel panel in application.GetRibbonPanels(tab))
                {
                    Console.WriteLine("Ribbon " + tab + " / " + panel.Name);
                    foreach (RibbonItem item in panel.GetItems()) PrintItem(item, "  ");
                }
            foreach (DockablePane pane in uiApplication.RegisteredDockablePanes)
                Console.WriteLine("Dockable pane " + pane.GetTitle() + " {" + pane.Id.Guid + "}" + (pane.IsShown() ? " shown" : " hidden")
                    + (pane.SetupError == null ? "" : " (setup failed: " + pane.SetupError + ")"));
        }

        private static void PrintItem(RibbonItem item, string indent)
        {
            if (item is PushButton button)
                Console.WriteLine(indent + "button " + item.Name + " \"" + item.ItemText + "\" -> " + button.ClassName);
            else if (item is PulldownButton pulldown)
            {
                Console.WriteLine(indent + "pulldown " + item.Name + " \"" + item.ItemText + "\"");
                foreach (PushButton inner in pulldown.GetItems()) PrintItem(inner, indent + "  ");
            }
        }
    }
}
