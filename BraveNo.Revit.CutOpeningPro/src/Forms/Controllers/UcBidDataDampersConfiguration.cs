/*
 * Holds the dampers mapping grid: it adds mapping columns to the shared data table, fills them
 * from an existing mapping configuration, shows them as combo box cells listing candidate
 * elements, and decides which cells may be edited. Edits in mapping columns are written through
 * BidDataUtils into the data table and tree rows, while edits in other columns go to the base
 * class logic. MappingColumnsData has to be set before the fill, edit and coloring methods run,
 * since each of them reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.Extentions.BIDGUI.CommandManager;
using BraveNo.Revit.Extentions.BIDGUI.CommandsController;
using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Utilities;
using static BraveNo.Revit.Extentions.BIDGUI.GlobalConstants;

namespace BraveNo.Revit.CutOpeningPro.Forms.Controllers
{
  public class UcBidDataDampersConfiguration : UcBidData
  {
    /// <summary>
    /// Each entry names one extra column through AdditionalColumn and lists the elements that
    /// column can offer in ElementsForColumn. Column names are matched to grid and table columns by
    /// exact string comparison.
    /// </summary>
    public List<MappingColumnData> MappingColumnsData { get; set; }

    public UcBidDataDampersConfiguration()
    {
      // The sorter is only attached at runtime, so the designer never builds a NodeSorter.
      if (!DesignMode)
        treeView.TreeViewNodeSorter = new NodeSorter();
      dataGridView.CellClick += new DataGridViewCellEventHandler(dataGridView_CellClick);
      dataGridView.CurrentCellDirtyStateChanged += new EventHandler(dataGridView_CurrentCellDirtyStateChanged);
    }

    /// <summary>
    /// Uses the given controller when there is one, otherwise creates one bound to this control.
    /// The steps run in order: the context menu and its items exist before the menu strip items are
    /// copied from them, and the executors are registered before the commands are added.
    /// </summary>
    public override void InitializeCommandsManager(BidDataCommandsController predefinedCommandsController)
    {
      if (predefinedCommandsController == null)
        CommandsController = new BidDataCommandsController(this);
      else
        CommandsController = predefinedCommandsController;

      // With false, both the context menu and the menu strip take the main element command order.
      bool subMenuCommand = false;

      CommandsController.CreateSideMenuPlaceHolder(); //creating place holder for the side menu
      CommandsController.CreateContextMenu(); //creating context menu

      CommandsController.RegisterExecutors(new List<CommandExecutor>
      {
        new ToolStripMenuItemCommandExecutor()
      });

      CommandsController.AddCommandsToCommandManager();

      CommandsController.CreateContextMenuItems();
      CommandsController.AssignMenuStripItemInstancesToCommandUiInstances();
      CommandsController.InsertToolStripItemsToContextMenu(CommandsController.contextMenuStrip,
        GetMainElementContextMenuCommandsOrder(subMenuCommand));
      //Create tool strip menu items from contex menu
      CommandsController.CreateMenuStripItemsFromContexMenuItems();
      CommandsController.AssignMenuStripInstancesToCommandUiInstances();
      CommandsController.InsertMenuStripItemsToMenuStripControl(GetMainElementContextMenuCommandsOrder(subMenuCommand));

      CommandsController.HideCommands(); //this is when dialog is just started, there need to be no items selected, so there is no element type selected as well
    }

    public override void SetGridMultiLanguage()
    {
      base.SetGridMultiLanguage();
    }

    private void dataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      try
      {
        // Acts only when exactly one combo box cell is selected, and any exception is swallowed so
        // a failed commit never breaks the grid.
        if (((DataGridView)sender).SelectedCells != null &&
            ((DataGridView)sender).SelectedCells.Count == 1 &&
            ((DataGridView)sender).SelectedCells[0] is DataGridViewComboBoxCell)
        {
          DgvUtils.DataGridViewComboBox_CurrentCellDirtyStateChanged(sender, e);
        }
      }
      catch
      {
      }
    }

    //if one cell is selected in datagrid and it is a combo box, open it imediately with drop down list for that cell
    private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        // A RowIndex of -1 is a header click, so header clicks never open a drop down.
        if (e.RowIndex != -1 && ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex] is
            DataGridViewComboBoxCell)
        {
          DgvUtils.DataGridViewComboBox_CellClick(sender, e);
        }
      }
      catch
      {
      }
    }

    protected override void dataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
      // Check if any cell is selected
      if (dataGridView.SelectedCells.Count > 0)
      {
        // The edit rules depend on how many elements the selection resolves to: for exactly one
        // element the element and its parameters decide, and otherwise only the column's ReadOnly
        // flag decides.
        var docAndSelectedLinkedAi =
          BraveNo.Revit.Extentions.BIDGUI.Utils.BidDataUtils.GetSelectedElementsAndReadParameters(dataGridView);
        if (docAndSelectedLinkedAi != null && docAndSelectedLinkedAi.Count == 1)
        {
          bool isValid = true;
          string columnName = dataGridView.Columns[e.ColumnIndex].Name;
          // Mapping columns skip the linked element check, so their cells stay editable even for
          // elements from linked documents.
          if (MappingColumnsData.Any(mcd => mcd.AdditionalColumn.ColumnName == columnName))
            isValid = false;
          if (isValid)
            if (BraveNo.ElementUtils.DocumentUtils.IsElementLinked(docAndSelectedLinkedAi[0].Element,
              DocumentHolder.CurrentProjectDocument))
            {
              e.Cancel = true;
              return;
            }

          // Looks up the parameter named after the selected cell's column. When none is found
          // (null), the edit goes ahead, and this is how mapping columns pass through.
          var parameterInfo = docAndSelectedLinkedAi[0].GetParameterFromList(
            dataGridView.SelectedCells[0].OwningColumn.Name,
            Autodesk.Revit.DB.StorageType.None);

          // ElementId parameters are blocked along with read-only ones, so the grid never edits
          // element references.
          if (parameterInfo != null && (parameterInfo.StorageType == Autodesk.Revit.DB.StorageType.ElementId ||
                                        parameterInfo.IsReadOnly))
          {
            e.Cancel = true;
            return;
          }
        }
        else
        {
          if (dataGridView.SelectedCells[0].OwningColumn.ReadOnly)
          {
            e.Cancel = true;
            return;
          }
        }
      }

      // This flag lets the following CellValueChanged write the value back.
      if (!e.Cancel) AllowCellValueChanged = true;
    }

    protected override void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
        {
          string columnName = dataGridView.Columns[e.ColumnIndex].Name;

          // Mapping column values are written only when AllowCellValueChanged is set. They go to
          // BidDataHolder.DT and the tree rows, and _newOldRows is passed by ref so that the
          // helper can update it.
          if (!CollectionUtils.IsNullOrEmptyIList(MappingColumnsData) &&
              MappingColumnsData.Any(c => c.AdditionalColumn.ColumnName == columnName))
          {
            if (AllowCellValueChanged)
            {
              object val = dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
              
              BraveNo.Revit.Extentions.BIDGUI.Utils.BidDataUtils.UpdateValueInDataTableAndTreeRowsCollection(BidDataHolder.DT, dataGridView.Rows[e.RowIndex], columnName, val, ref _newOldRows);
            }
          }
          else
          {
            base.dataGridView_CellValueChanged(sender, e); //all data going to old logic
          }
        }
      }
      catch
      {
      }
    }
    /// <summary>
    /// Runs the base coloring first, then swaps in the mapping combo box cells, so those cells
    /// replace whatever cells the base step left in the mapping columns.
    /// </summary>
    public override void ColorCells()
    {
      base.ColorCells();
      AssignLinkingElemnts();
    }

    private void AssignLinkingElemnts()
    {
      if (!CollectionUtils.IsNullOrEmptyIList(MappingColumnsData))
      {
        foreach (var mappingColumn in MappingColumnsData)
        {
          // Skips mapping columns that are not in the grid, and columns with no candidate
          // elements, so those cells keep their plain type.
          if (dataGridView.Columns.Contains(mappingColumn.AdditionalColumn.ColumnName) &&
              dataGridView.Rows != null && dataGridView.Rows.Count > 0 &&
              mappingColumn.ElementsForColumn != null && mappingColumn.ElementsForColumn.Count > 0)
          {
            // Measured once per column from the longest FamilyAndType text, then used as every
            // row's drop down width.
            int width = GuiControlUtils.GetBiggestWidthFromList(
              mappingColumn.ElementsForColumn.Select(x => x.FamilyAndType).ToList(), dataGridView.CreateGraphics(),
              dataGridView.Font);
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
              DataGridViewComboBoxCell dataCell = new DataGridViewComboBoxCell();
              MappingElementInfo mappingElementInfo = new MappingElementInfo();

              // Each row gets its own copy of the list with an empty MappingElementInfo put first.
              // For example, three candidates give four entries, with the empty one at index 0.
              var dataSource = mappingColumn.ElementsForColumn.Select(x => x).ToList();
              dataSource.Insert(0, mappingElementInfo);
              dataCell.DataSource = dataSource;
              dataCell.DisplayMember = "FamilyAndType";
              dataCell.ValueMember = "MappingElementInfoObject";
              dataCell.DropDownWidth = width;
              row.Cells[mappingColumn.AdditionalColumn.ColumnName] = dataCell;
              // Set after the cell is assigned, so the new combo box cell is editable whatever the
              // column's ReadOnly setting.
              row.Cells[mappingColumn.AdditionalColumn.ColumnName].ReadOnly = false;
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds the COPseudoUID column and one column per mapping entry when they are missing, so a
    /// second call adds no duplicate columns. It then stamps every row and copies any stored
    /// mappings into the matching cells.
    /// </summary>
    public void AddDampersConfigurationColumnsAndFillInitialData(MappingInfo existingMappingConfig)
    {
      if (!BidDataHolder.DT.Columns.Contains("COPseudoUID"))
        BidDataHolder.DT.Columns.Add("COPseudoUID", typeof(string));
      //---adding column with mappings columns
      if (!CollectionUtils.IsNullOrEmptyIList(MappingColumnsData))
      {
        foreach (var mappingColumn in MappingColumnsData)
        {
          if (!BidDataHolder.DT.Columns.Contains(mappingColumn.AdditionalColumn.ColumnName))
            BidDataHolder.DT.Columns.Add(mappingColumn.AdditionalColumn.ColumnName,
              mappingColumn.AdditionalColumn.DataType);
        }
      }

      //---generete UID and fill mapping config for current session based on existing config
      if (BidDataHolder.DT != null && BidDataHolder.DT.Rows.Count > 0)
      {
        foreach (DataRow row in BidDataHolder.DT.Rows)
        {
          if (BidDataHolder.DT.Columns.Contains("COPseudoUID"))
            row["COPseudoUID"] = Guid.NewGuid().ToString();
          var elementInfo = BraveNo.Revit.Extentions.BIDGUI.Utils.BidDataUtils.GetElementInfoFromDataGridRow(row);

          // When there is no existing configuration, or it has no elements, the mapping cells are
          // left unset.
          if (elementInfo != null && existingMappingConfig != null &&
              !CollectionUtils.IsNullOrEmptyIList(existingMappingConfig.MappingElementsInfo))
          {
            var mapppingInfoForElements = existingMappingConfig.GetInfoForElement(elementInfo);
            if (!CollectionUtils.IsNullOrEmptyIList(mapppingInfoForElements))
            {
              foreach (MappingElementInfo mei in mapppingInfoForElements)
              {
                // Stored entries with a blank column name, or a column name the table lacks, are
                // skipped. Each remaining entry is stored as the MappingElementInfo object itself.
                if (!string.IsNullOrWhiteSpace(mei.MappingColumnName) &&
                    BidDataHolder.DT.Columns.Contains(mei.MappingColumnName))
                  row[mei.MappingColumnName] = mei;
              }
            }
          }
        }
      }
    }
  }
}
