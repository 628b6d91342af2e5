/*
 * Builds a Windows Forms tree of interference pairs and lets the user flip it between a
 * cutting-element-first layout and a host-element-first layout. A pair is a cutting element row
 * and a host element row that share a pair GUID. TreeViewContexMenu puts one "reverse sort" item
 * on a UcBidData tree. Its click handlers swap the controller, rebuild the tree and save the
 * choice in one of four settings objects. UpdateTree rebuilds from the DataTable and hands each
 * pair to AddTreeLeave, which nests it under status nodes and grouping-value nodes. TreeViewTag
 * marks those nodes so later pairs reuse them. AddReverseTreeMenuItemForTreeView must run before
 * any AssignHandlers method, because those do nothing while the menu item is still null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using Ac.Mui;

using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.CutOpeningPro.Models.HostElements;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.CutOpeningPro.Utils;
using BraveNo.Revit.Extentions.BIDGUI.Controls;
using BraveNo.Revit.Extentions.BIDGUI.Interfaces;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Common.Controls;
using BraveNo.Revit.Extentions.Common.Controls.Modify3;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;

using Autodesk.Revit.DB;

using TranslationUtilities = BraveNo.Revit.Extentions.Utilities.TranslationUtilities;

namespace BraveNo.Revit.CutOpeningPro.Forms.Controllers
{
    /// <summary>
    /// Wraps one UcBidData tree and its single reverse-sort menu item. One of the four
    /// AssignHandlers methods picks which persisted settings class the item reads from and writes
    /// to.
    /// </summary>
    public class TreeViewContexMenu
    {
        /// <summary>
        /// The click handlers use this without a null check. They only ever get attached when it
        /// was non-null at the time the menu item was created.
        /// </summary>
        public UcBidData bidData;

        private MenuItem menuItemReverseSort;

        public TreeViewContexMenu(UcBidData bidData)
        {
            this.bidData = bidData;
        }

        /// <summary>
        /// Replaces any context menu the tree already has with a new one that holds only this item.
        /// When bidData is null nothing is created, so every later AssignHandlers call is a no-op.
        /// </summary>
        public void AddReverseTreeMenuItemForTreeView()
        {
            if (bidData != null)
            {
                menuItemReverseSort = new MenuItem
                {
                    Name = "menuItemReverseSort",
                    Text = Localization.GetString("globalCaptionReverseSort")
                };

                bidData.treeView.ContextMenu = new ContextMenu();
                bidData.treeView.ContextMenu.MenuItems.Add(menuItemReverseSort);
            }
        }

        /// <summary>
        /// Sets only the check mark from the saved Reversed flag; the controller currently on
        /// bidData is left as it is. Each call adds one more Click subscription.
        /// </summary>
        public void AssignHandlersForReaderTreeView()
        {
            if (menuItemReverseSort != null)
            {
                menuItemReverseSort.Click += menuItemReverseSortReader_Click;
                menuItemReverseSort.Checked = CutOpeningPro.Persistance.ReadElementsLastTreeViewController.GetLastSettings().Reversed;
            }
        }

        public void AssignHandlersForInsertModifyTreeView()
        {
            if (menuItemReverseSort != null)
            {
                menuItemReverseSort.Click += menuItemReverseSortInsertModify_Click;
                menuItemReverseSort.Checked = CutOpeningPro.Persistance.InsertElementsLastTreeViewController.GetLastSettings().Reversed;
            }
        }

        public void AssignHandlersForStructuralOpeningsTreeView()
        {
            if (menuItemReverseSort != null)
            {
                menuItemReverseSort.Click += menuItemReverseSortStructuralOpenings_Click;
                menuItemReverseSort.Checked = CutOpeningPro.Persistance.InsertStructuralLastTreeViewController.GetLastSettings().Reversed;
            }
        }

        public void AssignHandlersForDampersTreeView()
        {
            if (menuItemReverseSort != null)
            {
                menuItemReverseSort.Click += menuItemReverseSortDampers_Click;
                menuItemReverseSort.Checked = CutOpeningPro.Persistance.InsertDampersLastTreeViewController.GetLastSettings().Reversed;
            }
        }

        /// <summary>
        /// Toggles the layout. The type test names the host-first class because it derives from the
        /// cutting-first class, so testing for the base class would match both. Any controller
        /// other than host-first leads to host-first with Reversed set. The new controller's
        /// WorkingWith keeps its default value.
        /// </summary>
        private void menuItemReverseSortReader_Click(object sender, EventArgs e)
        {
            CutOpeningPro.Persistance.ReadElementsLastTreeViewController settings = CutOpeningPro.Persistance.ReadElementsLastTreeViewController.GetLastSettings();
            if (bidData.ITreeViewController is TreeViewControllerOpeningsByHostElement)
            {
                bidData.ITreeViewController = new TreeViewControllerOpeningsByCuttingElement(bidData);
                bidData.UpdateTree();
                settings.Reversed = false;
                menuItemReverseSort.Checked = false;
            }
            else
            {
                bidData.ITreeViewController = new TreeViewControllerOpeningsByHostElement(bidData);
                bidData.UpdateTree();
                settings.Reversed = true;
                menuItemReverseSort.Checked = true;
            }

            // Saves after the rebuild, so the flag matches what is shown and is read back by
            // AssignHandlersForReaderTreeView.
            settings.Serialize();
        }

        private void menuItemReverseSortInsertModify_Click(object sender, EventArgs e)
        {
            CutOpeningPro.Persistance.InsertElementsLastTreeViewController settings = CutOpeningPro.Persistance.InsertElementsLastTreeViewController.GetLastSettings();
            if (bidData.ITreeViewController is TreeViewControllerOpeningsByHostElement)
            {
                bidData.ITreeViewController = new TreeViewControllerOpeningsByCuttingElement(bidData);
                bidData.UpdateTree();
                settings.Reversed = false;
                menuItemReverseSort.Checked = false;
            }
            else
            {
                bidData.ITreeViewController = new TreeViewControllerOpeningsByHostElement(bidData);
                bidData.UpdateTree();
                settings.Reversed = true;
                menuItemReverseSort.Checked = true;
            }

            settings.Serialize();
        }

        private void menuItemReverseSortStructuralOpenings_Click(object sender, EventArgs e)
        {
            CutOpeningPro.Persistance.InsertStructuralLastTreeViewController settings = CutOpeningPro.Persistance.InsertStructuralLastTreeViewController.GetLastSettings();
            if (bidData.ITreeViewController is TreeViewControllerOpeningsByHostElement)
            {
                bidData.ITreeViewController = new TreeViewControllerOpeningsByCuttingElement(bidData);
                bidData.UpdateTree();
                settings.Reversed = false;
                menuItemReverseSort.Checked = false;
            }
            else
            {
                bidData.ITreeViewController = new TreeViewControllerOpeningsByHostElement(bidData);
                bidData.UpdateTree();
                settings.Reversed = true;
                menuItemReverseSort.Checked = true;
            }

            settings.Serialize();
        }

        /// <summary>
        /// Unlike the other three handlers, this one builds the controller first and sets
        /// WorkingWith to Dampers before assigning it and rebuilding. That way, status names and
        /// pair captions use the damper texts from the very first UpdateTree. The variable has the
        /// base type because both controllers are that type.
        /// </summary>
        private void menuItemReverseSortDampers_Click(object sender, EventArgs e)
        {
            CutOpeningPro.Persistance.InsertDampersLastTreeViewController settings = CutOpeningPro.Persistance.InsertDampersLastTreeViewController.GetLastSettings();
            TreeViewControllerOpeningsByCuttingElement treeViewController = null;
            if (bidData.ITreeViewController is TreeViewControllerOpeningsByHostElement)
            {
                treeViewController = new TreeViewControllerOpeningsByCuttingElement(bidData);
                settings.Reversed = false;
                menuItemReverseSort.Checked = false;
            }
            else
            {
                treeViewController = new TreeViewControllerOpeningsByHostElement(bidData);   
                settings.Reversed = true;
                menuItemReverseSort.Checked = true;
            }

            treeViewController.WorkingWith = Enums.WorkWithCategoryType.Dampers;
            bidData.ITreeViewController = treeViewController;
            bidData.UpdateTree();
            settings.Serialize();
        }
    }

    /// <summary>
    /// Compares tree nodes for sorting. Two leaf nodes count as equal, so their relative order is
    /// not decided by this comparer. If either node has children, the nodes are ordered by
    /// String.Compare on their Text; for example, a branch "Walls" sorts after a leaf "Doors".
    /// </summary>
    public class NodeSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            TreeNode tx = x as TreeNode;
            TreeNode ty = y as TreeNode;

            if (!HasChildNodes(tx) && !HasChildNodes(ty))
            {
                return 0;
            }
            return String.Compare(tx.Text, ty.Text);
        }

        /// <summary>
        /// Gives false for a null node, an empty Nodes collection or any exception raised while
        /// reading it.
        /// </summary>
        public bool HasChildNodes(TreeNode node)
        {
            try
            {
                if (node != null && node.Nodes != null && node.Nodes.Count > 0)
                    return true;
            }
            catch
            {
            }

            return false;
        }
    }

    /// <summary>
    /// Cutting-first layout: root, status node, grouping values taken from the cutting row, pair
    /// node, then the cutting leaf followed by the host leaf. The host-first subclass reuses
    /// everything here except AddTreeLeave.
    /// </summary>
    public class TreeViewControllerOpeningsByCuttingElement : IBidDataTreeViewController, ITreeViewController
    {
        /// <summary>
        /// Only Dampers changes texts: it switches status node names and pair captions to the
        /// damper wording. Every other value uses the opening wording.
        /// </summary>
        public Enums.WorkWithCategoryType WorkingWith;

        private UcBidData _bidData;

        public UcBidData BidData
        {
            get
            {
                return _bidData;
            }
            set
            {
                _bidData = value;
            }
        }

        public TreeViewControllerOpeningsByCuttingElement(UcBidData bidData)
        {
            this._bidData = bidData;
        }

        /// <summary>
        /// Rebuilds the whole tree from BidDataHolder.DT. TreeRows is emptied first so that no leaf
        /// from the previous build stays mapped once the nodes are cleared. When there is no table
        /// or it has no rows, the tree stays empty without a root and the grid's DataSource is
        /// cleared.
        /// </summary>
        public void UpdateTree()
        {
            if (_bidData.TreeRows != null)
                _bidData.TreeRows.Clear();
            else
                _bidData.TreeRows = new Dictionary<TreeNode, List<DataRow>>();

            BidData.treeView.Nodes.Clear();
            if (BidData.BidDataHolder != null && BidData.BidDataHolder.DT != null && BidData.BidDataHolder.DT.Rows.Count > 0)
            {
                // BeginUpdate suspends repainting while many nodes are added; it is paired with
                // EndUpdate after the loop.
                BidData.treeView.BeginUpdate();
                // GroupFields is refreshed before any node is created, because
                // AddOrCreateLeavesByDataRow reads it for every pair.
                BidData.GroupFields = BidData.FormContentController.GetSelectedGroupFields();

                TreeNode rootNode = null;
                // Root caption priority: an explicit TreeViewRootName, then the project
                // information name if it is not blank, then the localized "Document" caption.
                if (string.IsNullOrEmpty(BidData.TreeViewRootName))
                {
                    if (!string.IsNullOrWhiteSpace(BidData.BidDataHolder.DocumentHolder.ProjectInformationName))
                    {
                        rootNode = BidData.treeView.Nodes.Add(BidData.BidDataHolder.DocumentHolder.ProjectInformationName);
                    }
                    else
                    {
                        rootNode = BidData.treeView.Nodes.Add(Localization.GetString("globalCaptionDocument"));
                    }
                }
                else
                {
                    rootNode = BidData.treeView.Nodes.Add(BidData.TreeViewRootName);
                }

                // Sorts the table's default view by the grouping fields while the tree is built.
                // If the sort string cannot be built or applied, the error is ignored and building
                // goes on unsorted. The sort is cleared again once building is done.
                if (BidData.FilterAndSortControl.SortTreeView)
                {
                    try
                    {
                        string sortStr = DataSetUtilities.GetSortString4DataView(BidData.GroupFields);
                        BidData.BidDataHolder.DT.DefaultView.Sort = sortStr;
                    }
                    catch
                    {
                    }
                }

                // Each distinct pair GUID gives one pair node. A pair whose rows lack either a
                // cutting element row or a host element row is skipped entirely.
                List<string> guids = BidData.BidDataHolder.DT.GetDistinctPairGuids();
                if (!guids.IsNullOrEmpty())
                {
                    foreach (string guid in guids)
                    {
                        List<DataRow> rows = BidData.BidDataHolder.DT.FindRowsByColumnsAndValue(GlobalParametersOpenings.ColumnName_PairGuid, guid);
                        if (!rows.IsNullOrEmpty())
                        {
                            DataRow cuttingRow = rows.GetInterferenceElementRow(typeof(CuttingElement));
                            DataRow hostRow = rows.GetInterferenceElementRow(typeof(HostElement));

                            if (cuttingRow != null && hostRow != null)
                            {
                                AddTreeLeave(rootNode, cuttingRow, hostRow);
                            }
                        }
                    }
                }

                BidData.treeView.EndUpdate();
                // Expanding and selecting happen after EndUpdate, so they act on the finished
                // tree.
                rootNode.Expand();
                BidData.treeView.SelectedNode = rootNode;

                if (BidData.FilterAndSortControl.SortTreeView)
                {
                    BidData.BidDataHolder.DT.DefaultView.Sort = "";
                }
            }
            else
            {
                BidData.dataGridView.DataSource = null;
            }
        }

        /// <summary>
        /// Adds one pair to the tree. A cutting row whose element info carries no ElementPair adds
        /// nothing. Any exception is swallowed, so a failing pair is simply missing and the rest of
        /// the tree is still built.
        /// </summary>
        protected virtual void AddTreeLeave(TreeNode rootNode, DataRow cuttingRow, DataRow hostRow)
        {
            try
            {
                ElementInfoCS newDataGridElementInfo = BidDataUtils.GetElementInfoFromDataGridRow(cuttingRow);
                if (newDataGridElementInfo == null || (newDataGridElementInfo != null && newDataGridElementInfo.AdditionalData == null))
                    newDataGridElementInfo = BidDataUtils.GetElementInfoFromDataGridRow(cuttingRow);

                if (newDataGridElementInfo != null && newDataGridElementInfo.AdditionalData != null &&
                    newDataGridElementInfo.AdditionalData is ElementPair)
                {
                    TreeNode parent = rootNode;
                    ElementPair elementPair = newDataGridElementInfo.AdditionalData as ElementPair;
                    // A pair whose session state is NotFoundInReadFile gets an extra outer status
                    // node. For example, a pair with that session state and PairStateType Modify
                    // lands under Root › NotFoundInReadFile node › Modify node › grouping values.
                    if (elementPair != null && elementPair.PairStateTypeInSession ==
                        Enums.ElementChangeType.NotFoundInReadFile)
                    {
                        parent = GetOrCreateStatusNode(parent, elementPair.PairStateTypeInSession);
                    }

                    parent = GetOrCreateStatusNode(parent, elementPair.PairStateType);
                    // Grouping values come from the cutting row here; the host-first subclass
                    // groups by the host row instead.
                    parent = AddOrCreateGroupingLeaves(parent, cuttingRow);

                    string caption = String.Empty;
                    // Pairs in the Add state get the "new" caption variant. Any WorkingWith value
                    // other than Dampers falls back to the opening captions.
                    switch (WorkingWith)
                    {
                        case Enums.WorkWithCategoryType.Openings:
                            caption = (elementPair.PairStateType == Enums.ElementChangeType.Add)
                            ? GlobalParametersOpenings.TreeViewElement_New_Opening
                            : GlobalParametersOpenings.TreeViewElement_Opening;
                            break;
                        case Enums.WorkWithCategoryType.Dampers:
                            caption = (elementPair.PairStateType == Enums.ElementChangeType.Add)
                            ? GlobalParametersOpenings.TreeViewElement_New_Damper
                            : GlobalParametersOpenings.TreeViewElement_Damper;
                            break;
                        default:
                            caption = (elementPair.PairStateType == Enums.ElementChangeType.Add)
                                ? GlobalParametersOpenings.TreeViewElement_New_Opening
                                : GlobalParametersOpenings.TreeViewElement_Opening;
                            break;
                    }

                    TreeNode openingNode = parent.Nodes.Add(caption);
                    // Cutting leaf first, then host leaf. Both are registered in TreeRows with
                    // their data row.
                    AddInterferenceElementNode(openingNode, cuttingRow);
                    AddInterferenceElementNode(openingNode, hostRow);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the child of parent whose TreeViewTag has the given ChangeType, creating and
        /// styling one if none exists. Because of this, every pair with the same status shares one
        /// status node. Only direct children are searched, so the same status can appear again
        /// under a different parent, such as inside the NotFoundInReadFile node.
        /// </summary>
        protected TreeNode GetOrCreateStatusNode(TreeNode parent, Enums.ElementChangeType pairStatus)
        {
            TreeNode foundNode = null;
            foreach (TreeNode node in parent.Nodes)
            {
                TreeViewTag tag = node.Tag as TreeViewTag;
                if (tag != null && pairStatus == tag.ChangeType)
                {
                    foundNode = node;
                    break;
                }
            }

            if (foundNode == null)
            {
                TreeViewNodeStyle nodeStyle =
                    ElementChangeTypeUtils.GetTreeViewNodeStyle(pairStatus);

                // The node text is stored as the tag's caption too, with damper wording only when
                // WorkingWith is Dampers.
                string nodeText = string.Empty;
                switch(WorkingWith)
                {
                    case Enums.WorkWithCategoryType.Openings:
                        nodeText = ElementChangeTypeUtils.GetName(pairStatus);
                        break;
                    case Enums.WorkWithCategoryType.Dampers:
                        nodeText = ElementChangeTypeUtils.GetNameForDamper(pairStatus);
                        break;
                    default:
                        nodeText = ElementChangeTypeUtils.GetName(pairStatus);
                        break;
                }

                foundNode = parent.Nodes.Add(nodeText);
                TreeViewTag tag = new TreeViewTag(pairStatus, nodeText, nodeStyle);
                foundNode.Tag = tag;
                // Styling runs after Add, because ApplyStyleToNode reads node.TreeView.Font and
                // that is only set once the node is attached.
                tag.ApplyStyleToNode(foundNode);
            }

            if (foundNode != null)
            {
                parent = foundNode;
            }

            return parent;
        }

        /// <summary>
        /// Returns parent unchanged when it is null; otherwise returns the deepest grouping node
        /// for the row.
        /// </summary>
        protected TreeNode AddOrCreateGroupingLeaves(TreeNode parent, DataRow row)
        {
            if (parent != null)
            {
                parent = AddOrCreateLeavesByDataRow(row, parent);
                return parent;
            }
            return parent;
        }

        /// <summary>
        /// Walks GroupFields in order and goes down one level per field, reusing a child whose tag
        /// holds an equal raw value or adding a new one. A field the table lacks adds no level. For
        /// example, with fields [Level, Category], rows L1/Walls and L1/Floors share one "L1" node
        /// that holds "Walls" and "Floors".
        /// </summary>
        protected TreeNode AddOrCreateLeavesByDataRow(DataRow row, TreeNode parent)
        {
            foreach (string groupField in BidData.GroupFields)
            {
                if (BidData.BidDataHolder.DT.Columns.Contains(groupField))
                {
                    object dataValue = row[groupField];
                    TreeNode foundNode = null;
                    foreach (TreeNode node in parent.Nodes)
                    {
                        TreeViewTag tag = node.Tag as TreeViewTag;
                        // Matching compares the raw cell value through its Equals, not the
                        // displayed text. A DBNull cell therefore matches an existing DBNull group
                        // node.
                        if (dataValue.Equals(tag.FieldValue))
                        {
                            foundNode = node;
                            break;
                        }
                    }

                    if (foundNode == null)
                    {
                        // DataRow returns DBNull.Value for a null cell, and its ToString is empty,
                        // so null and empty cells are both shown under the localized empty
                        // caption. The tag still keeps the raw value so that matching works.
                        if (dataValue == null || string.IsNullOrEmpty(dataValue.ToString()))
                            foundNode = parent.Nodes.Add(TranslationUtilities.GetMessageText("globalCaptionEmptyPlus"));
                        else
                            foundNode = parent.Nodes.Add(dataValue.ToString());
                        foundNode.Tag = new TreeViewTag(groupField, dataValue, null);
                    }

                    parent = foundNode;
                }
            }

            return parent;
        }

        /// <summary>
        /// Adds a leaf captioned with the element's family and type, and maps that leaf to its data
        /// row in TreeRows. Every leaf is a new node, so each one gets its own single-row list.
        /// </summary>
        protected void AddInterferenceElementNode(TreeNode openingNode, DataRow row)
        {
            ElementInfoCS ei = BidDataUtils.GetElementInfoFromDataGridRow(row);
            TreeNode newNode = openingNode.Nodes.Add(ei.Family_And_Type);
            if (!BidData.TreeRows.ContainsKey(newNode))
            {
                BidData.TreeRows.Add(newNode, new List<DataRow>());
            }

            BidData.TreeRows[newNode].Add(row);
        }
    }

    /// <summary>
    /// Host-first layout. It groups by the host row's fields and lists the host leaf before the
    /// cutting leaf. Unlike the base class, it adds no extra NotFoundInReadFile node.
    /// </summary>
    public class TreeViewControllerOpeningsByHostElement : TreeViewControllerOpeningsByCuttingElement
    {
        public TreeViewControllerOpeningsByHostElement(UcBidData bidData) : base(bidData)
        {
        }

        /// <summary>
        /// Same flow as the base AddTreeLeave, with the same silent skipping on a missing
        /// ElementPair or on any exception. Only the extra session-state node is left out and the
        /// grouping source and leaf order are swapped.
        /// </summary>
        protected override void AddTreeLeave(TreeNode rootNode, DataRow cuttingRow, DataRow hostRow)
        {
            try
            {
                ElementInfoCS newDataGridElementInfo = BidDataUtils.GetElementInfoFromDataGridRow(cuttingRow);
                if (newDataGridElementInfo == null || (newDataGridElementInfo != null && newDataGridElementInfo.AdditionalData == null))
                    newDataGridElementInfo = BidDataUtils.GetElementInfoFromDataGridRow(cuttingRow);

                if (newDataGridElementInfo != null && newDataGridElementInfo.AdditionalData != null &&
                    newDataGridElementInfo.AdditionalData is ElementPair)
                {
                    TreeNode parent = rootNode;

                    ElementPair elementPair = newDataGridElementInfo.AdditionalData as ElementPair;
                    parent = GetOrCreateStatusNode(parent, elementPair.PairStateType);
                    parent = AddOrCreateGroupingLeaves(parent, hostRow);

                    string caption = String.Empty;
                    switch (WorkingWith)
                    {
                        case Enums.WorkWithCategoryType.Openings:
                            caption = (elementPair.PairStateType == Enums.ElementChangeType.Add)
                            ? GlobalParametersOpenings.TreeViewElement_New_Opening
                            : GlobalParametersOpenings.TreeViewElement_Opening;
                            break;
                        case Enums.WorkWithCategoryType.Dampers:
                            caption = (elementPair.PairStateType == Enums.ElementChangeType.Add)
                            ? GlobalParametersOpenings.TreeViewElement_New_Damper
                            : GlobalParametersOpenings.TreeViewElement_Damper;
                            break;
                        default:
                            caption = (elementPair.PairStateType == Enums.ElementChangeType.Add)
                                ? GlobalParametersOpenings.TreeViewElement_New_Opening
                                : GlobalParametersOpenings.TreeViewElement_Opening;
                            break;
                    }

                    TreeNode openingNode = parent.Nodes.Add(caption);
                    AddInterferenceElementNode(openingNode, hostRow);
                    AddInterferenceElementNode(openingNode, cuttingRow);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Node tag with two roles. Status nodes set ChangeType and Style; grouping nodes use the
    /// inherited field name and value through the (fieldName, fieldValue) constructor.
    /// </summary>
    public class TreeViewTag : BidBrowserTreeViewTag
    {
        public Enums.ElementChangeType ChangeType;
        /// <summary>
        /// Starts as a fresh style. The constructor that takes a TreeViewNodeStyle replaces it with
        /// the given instance.
        /// </summary>
        public TreeViewNodeStyle Style = new TreeViewNodeStyle();

        public TreeViewTag()
        {
        }

        public TreeViewTag(string fieldName, object fieldValue, string caption = null) : base(fieldName, fieldValue, caption)
        {
        }

        public TreeViewTag(Enums.ElementChangeType changeType, string caption = null)
        {
            ChangeType = changeType;
            Caption = caption;
            Style.TextColor = System.Drawing.Color.Black;
        }

        public TreeViewTag(Enums.ElementChangeType changeType, string caption, System.Drawing.Color color)
        {
            ChangeType = changeType;
            Caption = caption;
            Style.TextColor = color;
        }

        public TreeViewTag(Enums.ElementChangeType changeType, string caption, TreeViewNodeStyle nodeStyle)
        {
            ChangeType = changeType;
            Caption = caption;
            Style = nodeStyle;
        }

        /// <summary>
        /// Applies the text color, and makes the node bold when the style asks for it or ChangeType
        /// is None. Any failure is swallowed, so the node keeps its default look.
        /// </summary>
        public void ApplyStyleToNode(TreeNode node)
        {
            if (node != null)
            {
                try
                {
                    node.ForeColor = Style.TextColor;
                    if (Style.Bold || ChangeType == Enums.ElementChangeType.None)
                    {
                        node.NodeFont = new System.Drawing.Font(node.TreeView.Font, System.Drawing.FontStyle.Bold);
                        // Setting the same text again after changing NodeFont makes WinForms
                        // re-measure the node. Without it, the wider bold text can be cut off.
                        node.Text = node.Text;
                    }
                }
                catch
                {
                }
            }
        }
    }
}
