/*
 * Displays interference pairs in a UcBidDataCO grid, lets the user load a new interference file
 * into it, and exports the pairs back out to an XML file. The constructor builds the grid and
 * wires its cancel event. Load restores the last window position, size and splitter from static
 * fields, and FormClosing stores them again, so the layout carries across instances.
 * InitializeHtmlFileBrowseAndColorLegendControls inserts a file selector and a color legend into
 * the grid's layout. Picking a file replaces the grid's pair data and rebuilds its table and tree,
 * while the save handler reads the pairs back from the grid rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows.Forms;

using BraveNo.Revit.Extentions.Utilities;
using BraveNo.ElementExtentions;
using BraveNo.Repository;
using BraveNo.Utilities;
using BraveNo.Revit.CutOpeningPro.Commands;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Forms.BrowseForFile;
using BraveNo.Revit.CutOpeningPro.Models.Pair;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.Extentions.BIDGUI.Interfaces;
using BraveNo.Revit.CutOpeningPro.Models.CuttingElements;
using BraveNo.Revit.Extentions.Common.Forms;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;

namespace BraveNo.Revit.CutOpeningPro.Forms.OpeningInterferenceReader
{
  /// <summary>
  /// Implements F1Help through OpenHelp, which ignores its arguments and opens the configured help.
  /// </summary>
  public class FormHtmlReader : Form,F1Help
  {
    /// <summary>
    /// Created in InitializeComponent; the file and save handlers read and replace its COData,
    /// BidDataHolder and grid rows.
    /// </summary>
    public UcBidDataCO bidData;
    /// <summary>
    /// Stays null until InitializeHtmlFileBrowseAndColorLegendControls finds the grid's main layout
    /// panel.
    /// </summary>
    private UCSelectedFile _ucFileSelection;

    public Global.FormDialogType FormDialogType = Global.FormDialogType.Modal;

    /// <summary>
    /// Static, so one saved position is shared by every instance; a locationX of 0 means no
    /// position has been saved yet.
    /// </summary>
    private static int locationX = 0;
    private static int locationY = 0;

    /// <summary>
    /// Written by SavePosition on closing and read back by SetPosition on the next load.
    /// </summary>
    public static int height;
    public static int width;
    private static int splitterDistance;

    private System.ComponentModel.IContainer components = null;

    public FormHtmlReader ()
    {
      InitializeComponent();

      if(!this.DesignMode)
      {
        // Lets the grid control's cancel button close this form with a Cancel result.
        bidData.CancelClick += new System.EventHandler(this.bidData_CancelClick);
      }
    }
    #region public methods

    /// <summary>
    /// Nothing happens on an empty grid. Otherwise each distinct pair guid is rebuilt into one
    /// ElementPair from its cutting-element row, and the whole set is written as a single
    /// ElementPairCollection to the chosen file.
    /// </summary>
    public virtual void buttonSaveXML_Click ( object sender, EventArgs e )
    {
      if(bidData.dataGridView.Rows.Count > 0)
      {
        SaveFileDialog xmlSaveFileDialog = new SaveFileDialog();
        xmlSaveFileDialog.DefaultExt = "xml";
        xmlSaveFileDialog.Filter = "XML files (*.xml)|*.xml";

        if(xmlSaveFileDialog.ShowDialog() == DialogResult.OK)
        {
          ProgressUtilities.Show(this.Text, true);
          ProgressUtilities.SetStatus(Ac.Mui.Localization.GetString("messageProcesingFormTitle"));
          List<string> pairGuids =
                     this.bidData.dataGridView.GetDistinctPairGuids();

          List<ElementPair> elementPairColl = new List<ElementPair>();

          if(!pairGuids.IsNullOrEmpty())
          {
            // The counter is sized to the guid count and is advanced once per guid, kept or
            // skipped, so it always reaches the total.
            ProgressUtilities.InitCounter(pairGuids.Count, false);

            foreach(string pairGuid in pairGuids)
            {
              List<DataGridViewRow> dgvRows = Utilities.DgvUtils
                      .FindRowsByColumnsAndValue(bidData.dataGridView,
                                                 GlobalParametersOpenings.ColumnName_PairGuid,
                                                 pairGuid);

              if(!dgvRows.IsNullOrEmpty())
              {
                // Only the cutting-element row of a pair is used to rebuild it; a pair without
                // such a row is skipped silently.
                var opeDgvRow = dgvRows.GetInterferenceElementRow(typeof(CuttingElement));

                if(opeDgvRow != null)
                {
                  BraveNo.ElementExtentions.ElementInfoCS elementInfoCS =
                                          Extentions.BIDGUI.Utils.BidDataUtils
                                          .GetElementInfoFromDataGridRow(opeDgvRow,
                                                                         null,
                                                                         false);

                  // Rows whose info has no AdditionalData cannot be refilled into a pair and are
                  // dropped.
                  if(elementInfoCS != null && elementInfoCS.AdditionalData != null)
                  {
                    ElementPair ele = bidData.RefillElementPairValuesByDataGridRow(opeDgvRow, elementInfoCS);

                    if(ele != null)
                    {
                      elementPairColl.Add(ele);
                    }
                  }
                }
              }
              ProgressUtilities.IncrementProgressCounter();
            }
          }

          // If no pair survived, no file is written and no message is shown.
          ProgressUtilities.Hide();

          if(!elementPairColl.IsNullOrEmpty())
          {
            try
            {
              ElementPairCollection elementPairCollection = new ElementPairCollection(elementPairColl);
              Utilities.AppDomainUtils.ApplicationData.SerializeXml(elementPairCollection, xmlSaveFileDialog.FileName);
              this.MaximizeBox = true;
              MessageBox.Show(String.Format(Ac.Mui.Localization.GetString("messageSaveSuccessful"), xmlSaveFileDialog.FileName.ToString()), Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception e2)
            {
              // A serialization error is reported with the exception text and the save is
              // abandoned.
              Ac.ProgressBar.Progress.Hide();
              MessageBox.Show(e2.Message, Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
          }
          this.Focus();
        }
      }
    }

    public void bidData_CancelClick ( object sender, EventArgs e )
    {
      // Setting the result before closing lets a modal caller see Cancel.
      DialogResult = DialogResult.Cancel;
      Close();
    }
    #endregion

    #region private methods
    private void FormHtmlReader_Load ( object sender, EventArgs e )
    {
      // Saved values are applied only if an earlier instance stored them on closing.
      SetPosition();
    }

    private void FormHtmlReader_FormClosing ( object sender, FormClosingEventArgs e )
    {
      SavePosition();
    }

    public void InitializeHtmlFileBrowseAndColorLegendControls ( string initialPath )
    {
      try
      {
        // Returns without adding anything if the grid has no panel of that name; any exception
        // below is swallowed, so the form still opens without these controls.
        var tableLayoutPanelMain = bidData.GetControlByName("tableLayoutPanelMainControl") as TableLayoutPanel;

        if(tableLayoutPanelMain != null)
        {
          _ucFileSelection = new UCSelectedFile();
          _ucFileSelection.SetInitialPath(initialPath);
          _ucFileSelection.SelectNewFileExternalEvent += new System.EventHandler(this.buttonSelectNewFile_Click);

          var ucColorLegend = new BraveNo.Revit.Extentions.Common.Controls.Modify2.SideBar.ColorsLegendBase();
          ucColorLegend.Dock = DockStyle.Fill;
          ucColorLegend.InitializeDefaultColors();
          ucColorLegend.InitializeAdditionalColors(GlobalParametersOpenings.LegendColorValues());

          // One row, two columns: the selector keeps its own width and the legend takes the rest.
          TableLayoutPanel tableLayoutPanelInner = new TableLayoutPanel();
          tableLayoutPanelInner.Name = "tableLayoutBrowseAndLegend";
          tableLayoutPanelInner.ColumnCount = 2;
          tableLayoutPanelInner.ColumnStyles.Add(new ColumnStyle());
          tableLayoutPanelInner.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
          tableLayoutPanelInner.RowCount = 1;
          tableLayoutPanelInner.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
          tableLayoutPanelInner.Dock = DockStyle.Fill;
          tableLayoutPanelInner.Controls.Add(_ucFileSelection, 0, 0);
          tableLayoutPanelInner.Controls.Add(ucColorLegend, 1, 0);

          tableLayoutPanelMain.Controls.Add(tableLayoutPanelInner, 0, 0);

          // Only when no position was saved, the form is widened so the first three legend entries
          // fit. Example: entry widths 80, 90 and 100 give (80+6)+(90+6)+(100+6) = 282, so with
          // 250 available the form grows by 32.
          if(locationX == 0 && ucColorLegend.flowLayoutPanelColorValues.Controls.Count > 0)
          {
            var availableWidth = ucColorLegend.flowLayoutPanelColorValues.Width;
            int totalWidth = 0;

            for(int n=0; n <ucColorLegend.flowLayoutPanelColorValues.Controls.Count;++n)
            {
              // Adds 6 pixels per entry on top of its width.
              totalWidth += ucColorLegend.flowLayoutPanelColorValues.Controls[n].Width + 6;

              if(n == 2) //only compare the first 3 checkboxes (e.g. Clashed, clash Approved, Final Opening)
              { 
                break;
              }
            }

            if(totalWidth > availableWidth)
            {
              this.Width = this.Width - availableWidth + totalWidth;
            }
          }
        }
      }
      catch(Exception)
      {

      }
    }

    /// <summary>
    /// On anything but OK nothing changes. On OK it shows the new path, swaps COData for the
    /// dialog's ModelData, and rebuilds AllElements from inserted pairs first, then read pairs. It
    /// then chooses the extra columns and rebuilds the table and tree.
    /// </summary>
    public void buttonSelectNewFile_Click ( object sender, EventArgs e )
    {
      BrowseInterferenceFileWithDetailedReport interferenceFileForm =
                 new BrowseInterferenceFileWithDetailedReport();

      interferenceFileForm.ModelessDomainName = ReaderShowManger.ModelessDomainName;
      interferenceFileForm.HelpUrl = EHelpWeb.GetHelpURL();
      interferenceFileForm.InitData(this.bidData.DocumentHolder.UiApp, ReaderShowManger.ModelessDomainName, false);

      bool? dialogResult =  interferenceFileForm.ShowDialog();

      if(dialogResult.HasValue && dialogResult.HasValue && dialogResult.Value == true)
      {
        this._ucFileSelection.textBoxFilePath.Text = interferenceFileForm.HtmlFilePath;

        //Patch to Inject Pair Values to re-elevate the Date into the bid data
        bidData.BidDataHolder.AllElements = new List<ElementInfoCS>();

        bidData.COData = interferenceFileForm.ModelData;

        // Inserted pairs get their elements collected before conversion, and the converted list
        // replaces the empty one, so read pairs are appended after them.
        if(!bidData.COData.InsertedPairs.IsNullOrEmpty())
        {
          bidData.COData.CollectElementsForElementPairs(bidData.COData.InsertedPairs);
          bidData.BidDataHolder.AllElements = bidData.COData.InsertedPairs.ConvertElementPairsToElementInfoCSList(bidData.DocumentHolder.CurrentProjectDocument);
        } //End of Patch

        if(!bidData.COData.ReadPairs.IsNullOrEmpty())
        {
          bidData.BidDataHolder.AllElements
                 .AddRange(bidData.COData.ReadPairs.ConvertElementPairsToElementInfoCSList(bidData.DocumentHolder.CurrentProjectDocument));

          // If every read pair is ByOffset, the offset columns are shown; if every one is
          // DefinedSize, the defined-size columns; a mix gets the general set. With no read pairs
          // the previous columns stay.
          if(bidData.COData.ReadPairs.All(x => x.OpeningDimensionsType == BraveNo.Revit.CutOpeningPro.Enums.OpeningSizeType.ByOffset))
          {
            bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsByOffset();
          }
          else if(bidData.COData.ReadPairs.All(x => x.OpeningDimensionsType == BraveNo.Revit.CutOpeningPro.Enums.OpeningSizeType.DefinedSize))
          {
            bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsDefinedSize();
          }
          else
          {
            bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumns();
          }
        }

        // Must follow the column choice so the table includes those columns; the tree is refreshed
        // from the rebuilt table.
        bidData.BidDataHolder.BuildTable(); //bid package interferences

        bidData.UpdateTree();
        interferenceFileForm = null;
      }
    }

    /// <summary>
    /// Location and size are always stored; a failure reading the splitter is ignored and leaves
    /// the earlier splitter value in place.
    /// </summary>
    private void SavePosition ()
    {
      locationX = Location.X;
      locationY = Location.Y;
      FormHtmlReader.height = this.Height;
      FormHtmlReader.width = this.Width;

      try
      {
        FormHtmlReader.splitterDistance = bidData.splitContainerTreeAndDataGridView.SplitterDistance;
      }
      catch
      { }
    }

    private void SetPosition ()
    {
      // A form that was closed at x = 0 counts as never placed and reopens at (100, 100).
      if(locationX != 0)
      {
        Location = new System.Drawing.Point(locationX, locationY);
        this.Size = new System.Drawing.Size(FormHtmlReader.width, FormHtmlReader.height);

        try
        {
          // SplitterDistance throws when the value does not fit the current size; that error is
          // ignored so the rest of the layout still applies.
          bidData.splitContainerTreeAndDataGridView.SplitterDistance = splitterDistance;
        }
        catch
        { }
      }
      else
      {
        Location = new System.Drawing.Point(100, 100);
      }
    }

    public void OpenHelp ( object sender, HelpEventArgs hlpevent )
    {
      Utilities.AppDomainUtils.ConfigAppDomain.ShowHelp();
    }
    #endregion

     /// <summary>
     /// Selects the listed elements in the project when an element view exists, ignoring any error,
     /// and colors the grid cells either way.
     /// </summary>
     protected virtual void FormHtmlReader_Shown(object sender, EventArgs e)
     {
       try
       {
         if(bidData._elementViewControl != null)
         {
           bidData._elementViewControl.SelectElementsInProject(false);
          }
       }
       catch
       { }

       bidData.ColorCells();
     }

    protected override void Dispose ( bool disposing )
    {
      // Releases designer components before the base form disposes its controls.
      if(disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The grid fills the form. StartPosition is Manual so the Location set by SetPosition is
    /// honored, and the Load, FormClosing and Shown handlers are wired here.
    /// </summary>
    private void InitializeComponent ()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHtmlReader));
      this.bidData = new UcBidDataCO();
      this.SuspendLayout();
      // 
      // bidData
      // 
      this.bidData.AllowMultiCategory = true;
      this.bidData.COData = null;
      this.bidData.CONFIG = null;
      this.bidData.Dock = DockStyle.Fill;
      this.bidData.DocumentHolder = null;
      this.bidData.GroupFields = null;
      this.bidData.ITreeViewController = null;
      this.bidData.Location = new System.Drawing.Point(6, 6);
      this.bidData.Margin = new Padding(15);
      this.bidData.Name = "bidData";
      this.bidData.Size = new System.Drawing.Size(919, 340);
      this.bidData.TabIndex = 0;
      this.bidData.TreeRows = null;
      this.bidData.TreeViewRootName = null;
      // 
      // FormHtmlReader
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(931, 352);
      this.Controls.Add(this.bidData);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Location = new System.Drawing.Point(100, 100);
      this.MinimumSize = new System.Drawing.Size(603, 184);
      this.Name = "FormHtmlReader";
      this.Padding = new Padding(6);
      this.StartPosition = FormStartPosition.Manual;
      this.Text = "Read Interference Check Data";
      this.FormClosing += new FormClosingEventHandler(this.FormHtmlReader_FormClosing);
      this.Load += new System.EventHandler(this.FormHtmlReader_Load);
      this.Shown += new System.EventHandler(this.FormHtmlReader_Shown);
      this.ResumeLayout(false);
    }
   }
}
