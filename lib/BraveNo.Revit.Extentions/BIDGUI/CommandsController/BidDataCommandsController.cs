using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Ac.Mui;

using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Utilities;

namespace BraveNo.Revit.Extentions.BIDGUI.CommandsController
{
    /// <summary>
    /// The commands of a grid and their menus: each command gets an item in the grid's context
    /// menu and one in the menu strip above the grid; both run it and follow its enabled state,
    /// which is set anew whenever the grid selection changes.
    /// </summary>
    public class BidDataCommandsController
    {
        protected CommandManager.CommandManager _commandManager = new CommandManager.CommandManager();
        protected Dictionary<string, ToolStripItem> _contextMenuItems = new Dictionary<string, ToolStripItem>();
        protected Dictionary<string, ToolStripItem> _menuStripItems = new Dictionary<string, ToolStripItem>();

        public ContextMenuStrip contextMenuStrip;
        public MenuStrip menuStrip;

        public BidDataCommandsController() { }

        public BidDataCommandsController(UcBidData bidData)
        {
            BidData = bidData;
        }

        public UcBidData BidData { get; set; }
        public CommandManager.CommandManager CommandManager => _commandManager;

        /// <summary>
        /// The menu strip, placed above the grid.
        /// </summary>
        public virtual void CreateSideMenuPlaceHolder()
        {
            menuStrip = new MenuStrip { Name = "menuStripBidData", Dock = DockStyle.Fill };
            BidData.panelMenu.Controls.Clear();
            BidData.panelMenu.Controls.Add(menuStrip);
        }

        public virtual void CreateContextMenu()
        {
            contextMenuStrip = new ContextMenuStrip { Name = "contextMenuStripBidData" };
            BidData.dataGridView.ContextMenuStrip = contextMenuStrip;
            contextMenuStrip.Opening += (s, e) => UpdateCommandsState();
        }

        public virtual void RegisterExecutors(List<CommandExecutor> executors)
        {
            foreach (var executor in executors)
                _commandManager.RegisterCommandExecutor(executor.InstanceType, executor);
        }

        /// <summary>
        /// The grid's own commands.
        /// </summary>
        public virtual void AddCommandsToCommandManager()
        {
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemChangeValue, BidData.menuItemChangeValue_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSelectColumn, BidData.menuItemSelectColumn_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemFilterBySelectedData, BidData.menuItemFilterBySelectedData_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemDistinctValues, BidData.menuItemDistinctValues_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemRemoveFilter, BidData.menuItemRemoveFilter_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemSort, BidData.menuItemSort_Click));
            _commandManager.Commands.Add(new Command(GlobalConstants.menuItemCopyToClipboard, BidData.menuItemCopyToClipboard_Click));
        }

        /// <summary>
        /// One context menu item per command, named as the command.
        /// </summary>
        public virtual void CreateContextMenuItems()
        {
            _contextMenuItems = new Dictionary<string, ToolStripItem>();
            foreach (var command in _commandManager.Commands)
            {
                // Texts from the strings of the add-in that declares the controller first.
                var item = CreateToolStripMenuItem(command.Name, command.Name, "", GetType().Assembly);
                _contextMenuItems.Add(item.Name, item);
            }
        }

        /// <summary>
        /// A menu item of the given name with the Mui text of textKey (and its tooltip key), read
        /// from the strings of the calling add-in, else from this library's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ToolStripMenuItem CreateToolStripMenuItem(string name, string textKey, string toolTipKey = "", string imageKey = "")
        {
            return CreateToolStripMenuItem(name, textKey, toolTipKey, Assembly.GetCallingAssembly());
        }

        private static ToolStripMenuItem CreateToolStripMenuItem(string name, string textKey, string toolTipKey, Assembly strings)
        {
            return new ToolStripMenuItem
            {
                Name = name,
                Text = Text(strings, textKey),
                ToolTipText = string.IsNullOrEmpty(toolTipKey) ? null : Text(strings, toolTipKey)
            };
        }

        private static string Text(Assembly strings, string key) => Localization.GetString(strings, key, Localization.GetString(key));

        public virtual void AssignMenuStripItemInstancesToCommandUiInstances()
        {
            AssignInstances(_contextMenuItems);
        }

        /// <summary>
        /// Puts the items into the menu in the given order; a separator name adds a separator and
        /// names without an item are skipped.
        /// </summary>
        public virtual void InsertToolStripItemsToContextMenu(ContextMenuStrip menu, List<string> order)
        {
            InsertItems(menu.Items, _contextMenuItems, order);
        }

        public virtual void CreateMenuStripItemsFromContexMenuItems()
        {
            _menuStripItems = _contextMenuItems.Values.OfType<ToolStripMenuItem>()
                .ToDictionary(i => i.Name, i => (ToolStripItem)new ToolStripMenuItem { Name = i.Name, Text = i.Text, ToolTipText = i.ToolTipText });
        }

        public virtual void AssignMenuStripInstancesToCommandUiInstances()
        {
            AssignInstances(_menuStripItems);
        }

        public virtual void InsertMenuStripItemsToMenuStripControl(List<string> order)
        {
            InsertItems(menuStrip.Items, _menuStripItems, order);
        }

        /// <summary>
        /// Hides separators that would stand first, last or next to another visible separator.
        /// </summary>
        public virtual void HideCommands()
        {
            if (menuStrip != null) HideRedundantSeparators(menuStrip.Items);
            if (contextMenuStrip != null) HideRedundantSeparators(contextMenuStrip.Items);
        }

        public void HideRedundantSeparators(ToolStripItemCollection items)
        {
            ToolStripItem previous = null;
            foreach (ToolStripItem item in items)
            {
                if (item is ToolStripSeparator)
                {
                    item.Visible = previous != null && !(previous is ToolStripSeparator);
                    if (item.Visible) previous = item;
                }
                else if (item.Available || item.Visible)
                {
                    previous = item;
                }
            }
            if (previous is ToolStripSeparator) previous.Visible = false;
        }

        public void EnableAllCommands(bool enable)
        {
            foreach (var command in _commandManager.Commands)
                command.Enabled = enable;
        }

        public void EnableCommand(string name, bool enable)
        {
            var command = _commandManager.GetCommand(name);
            if (command != null) command.Enabled = enable;
        }

        /// <summary>
        /// Enables the commands for the grid's current selection.
        /// </summary>
        public void UpdateCommandsState()
        {
            if (BidData == null) return;
            var rows = BidData.dataGridView.GetSelectedRows();
            var columns = BidData.dataGridView.SelectedCells.Cast<DataGridViewCell>().Select(c => c.OwningColumn).Distinct().ToList();
            bool anySelected = rows.Count > 0;
            foreach (var name in new[] { GlobalConstants.menuItemSelectColumn, GlobalConstants.menuItemFilterBySelectedData,
                                         GlobalConstants.menuItemDistinctValues, GlobalConstants.menuItemSort, GlobalConstants.menuItemCopyToClipboard })
                EnableCommand(name, anySelected);
            EnableCommand(GlobalConstants.menuItemRemoveFilter, !string.IsNullOrEmpty(BidData.ViewTable?.DefaultView.RowFilter));
            bool noReadOnlyCells = anySelected && BidData.dataGridView.SelectedCells.Cast<DataGridViewCell>().All(c => !c.ReadOnly);
            DefineStateForChangeValue(noReadOnlyCells, columns, rows);
            EnableCommandsWhichRequireElementFromActiveDocument(rows, columns);
        }

        /// <summary>
        /// Change value needs editable cells of one column.
        /// </summary>
        public virtual void DefineStateForChangeValue(bool noReadOnlyCells, List<DataGridViewColumn> columns, List<DataGridViewRow> selectedRows)
        {
            EnableCommand(GlobalConstants.menuItemChangeValue, noReadOnlyCells && columns.Count == 1);
        }

        protected virtual void EnableCommandsWhichRequireElementFromActiveDocument(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
        }

        private void AssignInstances(Dictionary<string, ToolStripItem> items)
        {
            foreach (var command in _commandManager.Commands)
            {
                if (items.TryGetValue(command.Name, out ToolStripItem item))
                    command.AddInstance(item);
            }
        }

        private static void InsertItems(ToolStripItemCollection target, Dictionary<string, ToolStripItem> items, List<string> order)
        {
            foreach (string name in order ?? new List<string>())
            {
                if (name == GlobalConstants.menuItem_Separator)
                    target.Add(new ToolStripSeparator());
                else if (items.TryGetValue(name, out ToolStripItem item) && !target.Contains(item))
                    target.Add(item);
            }
        }
    }
}
