using System.Collections.Generic;

namespace BraveNo.Revit.Extentions.BIDGUI
{
    /// <summary>
    /// Names of the grid commands (also their menu item names and Mui keys) and their menu order.
    /// </summary>
    public static class GlobalConstants
    {
        public const string menuItem_Separator = "menuItem_Separator";
        public const string menuItemChangeValue = "menuItemChangeValue";
        public const string menuItemSelectColumn = "menuItemSelectColumn";
        public const string menuItemFilterBySelectedData = "menuItemFilterBySelectedData";
        public const string menuItemDistinctValues = "menuItemDistinctValues";
        public const string menuItemRemoveFilter = "menuItemRemoveFilter";
        public const string menuItemSort = "menuItemSort";
        public const string menuItemCopyToClipboard = "menuItemCopyToClipboard";
        public const string menuItemDeleteRows = "menuItemDeleteRows";
        public const string menuItemAgreeWithChanges4TreeView = "menuItemAgreeWithChanges4TreeView";
        public const string menuItemUndoChanges4TreeView = "menuItemUndoChanges4TreeView";

        /// <summary>
        /// Hidden column of the table that holds each row's ElementInfoCS.
        /// </summary>
        public const string ColumnName_ElementInfo = "AGAElementHid";

        /// <summary>
        /// Hidden column of the table that holds each row's parameter list (the element's, or a pair's exported one).
        /// </summary>
        public const string ColumnName_ParameterInfoList = "ParameterInfoList";

        /// <summary>
        /// Order of the grid commands in the context menu; a sub menu has no leading separator.
        /// </summary>
        public static List<string> GetMainElementContextMenuCommandsOrder(bool subMenuCommand)
        {
            var order = new List<string>();
            if (!subMenuCommand)
                order.Add(menuItem_Separator);
            order.AddRange(new[]
            {
                menuItemChangeValue, menuItem_Separator,
                menuItemSelectColumn, menuItemFilterBySelectedData, menuItemDistinctValues, menuItemRemoveFilter,
                menuItemSort, menuItem_Separator,
                menuItemCopyToClipboard, menuItemDeleteRows
            });
            return order;
        }

        /// <summary>
        /// Order of the grid commands in the menu strip of a grid that shows its elements in the model.
        /// </summary>
        public static List<string> GetMainElementCommandsOrderWithElementViewControl()
        {
            return GetMainElementContextMenuCommandsOrder(true);
        }
    }
}
