using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BraveNo.Revit.Extentions.BIDGUI.CommandManager
{
    /// <summary>
    /// One named command: what it runs and the menu items (instances) that show it.
    /// </summary>
    public class Command
    {
        public delegate void ExecuteHandler(object sender, EventArgs e);
        public delegate void UpdateHandler(Command command);

        private readonly ExecuteHandler _execute;
        private readonly UpdateHandler _update;
        private bool _enabled = true;
        private bool _visible = true;

        public Command(string name, ExecuteHandler execute, UpdateHandler update = null)
        {
            Name = name;
            _execute = execute;
            _update = update;
        }

        public string Name { get; }
        public CommandManager Manager { get; internal set; }
        public List<object> CommandInstances { get; } = new List<object>();

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; ForEachInstance((ex, i) => ex.Enable(i, value)); }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; ForEachInstance((ex, i) => ex.Visible(i, value)); }
        }

        public void AddInstance(object instance)
        {
            CommandInstances.Add(instance);
            Manager?.GetCommandExecutor(instance)?.InstanceAdded(instance, this);
        }

        public void Execute(object sender, EventArgs e)
        {
            _execute?.Invoke(sender, e);
        }

        public void ProcessUpdates()
        {
            _update?.Invoke(this);
        }

        private void ForEachInstance(Action<CommandExecutor, object> action)
        {
            foreach (object instance in CommandInstances)
            {
                var executor = Manager?.GetCommandExecutor(instance);
                if (executor != null) action(executor, instance);
            }
        }
    }

    /// <summary>
    /// The commands of one grid and the executors that tie them to kinds of menu items.
    /// </summary>
    public class CommandManager
    {
        private readonly Dictionary<Type, CommandExecutor> _executors = new Dictionary<Type, CommandExecutor>();

        public CommandManager()
        {
            Commands = new CommandsList(this);
        }

        public CommandsList Commands { get; }

        public void RegisterCommandExecutor(Type instanceType, CommandExecutor executor)
        {
            _executors[instanceType] = executor;
        }

        public CommandExecutor GetCommandExecutor(object instance)
        {
            for (Type t = instance?.GetType(); t != null; t = t.BaseType)
            {
                if (_executors.TryGetValue(t, out CommandExecutor executor)) return executor;
            }
            return null;
        }

        public Command GetCommand(string name) => Commands.FirstOrDefault(c => c.Name == name);
    }

    public class CommandsList : List<Command>
    {
        private readonly CommandManager _manager;

        public CommandsList(CommandManager manager)
        {
            _manager = manager;
        }

        public new void Add(Command command)
        {
            command.Manager = _manager;
            base.Add(command);
        }
    }

    /// <summary>
    /// Ties commands to one kind of menu item: runs the command on its click, enables and shows it.
    /// </summary>
    public abstract class CommandExecutor
    {
        public abstract Type InstanceType { get; }
        public abstract void InstanceAdded(object item, Command command);
        public abstract void Enable(object item, bool enabled);
        public abstract void Visible(object item, bool visible);
    }

    public class ToolStripMenuItemCommandExecutor : CommandExecutor
    {
        public override Type InstanceType => typeof(ToolStripMenuItem);

        public override void InstanceAdded(object item, Command command)
        {
            ((ToolStripMenuItem)item).Click += (s, e) => command.Execute(s, e);
        }

        public override void Enable(object item, bool enabled)
        {
            ((ToolStripMenuItem)item).Enabled = enabled;
        }

        public override void Visible(object item, bool visible)
        {
            ((ToolStripMenuItem)item).Visible = visible;
        }
    }
}
