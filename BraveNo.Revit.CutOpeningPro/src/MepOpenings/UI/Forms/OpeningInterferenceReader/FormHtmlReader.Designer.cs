using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Autodesk.Revit.DB;
using BraveNo.ElementExtentions;
using System.Threading;
using BraveNo.Utilities;
using BraveNo.Revit.Extentions.Common.Forms;
using System.Data;
using Ac.Mui;
using BraveNo.CollectionExtensions;
using BraveNo.Revit.CutOpeningPro.Services.TableBuilderHelper;
using BraveNo.Revit.CutOpeningPro.Models.Collections;
using Autodesk.Revit.UI;
using BraveNo.Revit.WPFStyles;
using BraveNo.Global;
using BraveNo.Revit.Extentions.Common.Controls.Modify2.SideBar;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.CommonControls;
using BraveNo.Common.Excecutors.AppDomainBasedStatic;
using BraveNo.Common.UI;
using BraveNo.Common.Excecutors.Implementations;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.HtmlInterferenceReader;
using BraveNo.Revit.CutOpeningPro.MepOpenings.BuisnessLogic.PairsParsing;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.WPF;
using System.Linq;
using BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.CutOpeningPro.Commands;

namespace BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.OpeningInterferenceReader
{
    public class FormHtmlReader : global::System.Windows.Forms.Form, BraveNo.Revit.Extentions.Utilities.F1Help
    {

        #region fields
        private UCSelectedFile _ucFileSelection;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;
        public UcBidDataCO bidData;
        public global::BraveNo.Global.FormDialogType FormDialogType = BraveNo.Global.FormDialogType.Modal;
        static int locationX;
        static int locationY;
        public static int height;
        public static int width;
        static int splitterDistance;
        //----------------------------------------------------------------------------
        public FormHtmlReader()
        {
            InitializeComponent();
            if (!DesignMode)
            {
                bidData.CancelClick += bidData_CancelClick;
            }
        }
        //----------------------------------------------------------------------------
        public virtual void buttonSaveXML_Click(object sender, EventArgs e)
        {
            if (bidData.dataGridView.Rows.Count > 0)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.DefaultExt = "xml";
                sfd.Filter = "XML files (*.xml)|*.xml";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    ProgressUtilities.Show(Text, true);
                    ProgressUtilities.SetStatus(Localization.GetString("messageProcesingFormTitle"));
                    var guids = TableBuilderExtensions.GetDistinctPairGuids(this.bidData.dataGridView);
                    var newPairs = new List<CutOpeningPro.Models.Pair.ElementPair>();
                    if (!guids.IsNullOrEmpty())
                    {
                        ProgressUtilities.InitCounter(guids.Count);
                        foreach (var guid in guids)
                        {
                            var rows = this.bidData.dataGridView.FindRowsByColumnsAndValue(GlobalParametersOpenings.ColumnName_PairGuid, guid);
                            if (!rows.IsNullOrEmpty())
                            {
                                var row = TableBuilderExtensions.GetInterferenceElementRow(rows, typeof(CutOpeningPro.Models.CuttingElements.CuttingElement));
                                if (row != null)
                                {
                                    ElementInfoCS element = BidDataUtils.GetElementInfoFromDataGridRow(row, null, false);

                                    if (element?.AdditionalData != null)
                                    {
                                        var newPair = this.bidData.RefillElementPairValuesByDataGridRow(row, element);
                                        if (newPair != null) newPairs.Add(newPair);					
                                    }
                                }
                            }
                            ProgressUtilities.IncrementProgressCounter();
                        }
                    }

                    ProgressUtilities.Hide();
                    if (!newPairs.IsNullOrEmpty())
                    {
                        try
                        {
                            BraveNo.Utilities.AppDomainUtils.ApplicationData.SerializeXml(new ElementPairCollection(newPairs), sfd.FileName);

                            MaximizeBox = true;

                            Thread.Sleep(100);
                            MessageBox.Show(
                                string.Format(Localization.GetString("messageSaveSuccessful"), sfd.FileName),
                                BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(),
                                MessageBoxButtons.OK,   MessageBoxIcon.Information);
                        }
                        catch (Exception ex)
                        {
                            Ac.ProgressBar.Progress.Hide();
                            Thread.Sleep(100);
                            MessageBox.Show(ex.Message,
                                BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentName(),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                        }
                    }                    
                    this.Focus();
                }
            }
        }
        //----------------------------------------------------------------------------
        public void bidData_CancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        //----------------------------------------------------------------------------
        private void FormHtmlReader_Load(object sender, EventArgs e)
        {
            this.SetPosition();
        }
        //----------------------------------------------------------------------------
        private void FormHtmlReader_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.SavePosition();
        }
        //---------------------------------------------------------------------------------
        public void InitializeHtmlFileBrowseAndColorLegendControls(string initialPath)
        {
            try
            {
                var groupPanel = this.bidData.GetControlByName("tableLayoutPanelMainControl") as TableLayoutPanel;
                if (groupPanel != null)
                {
                    this._ucFileSelection = new UCSelectedFile();
                    _ucFileSelection.SetInitialPath(initialPath);
                    this._ucFileSelection.SelectNewFileExternalEvent += buttonSelectNewFile_Click;
                    //---------------------------------------------------------------							
                    var colorLegend = new ColorsLegendBase();
                    colorLegend.Dock = DockStyle.Fill;
                    colorLegend.InitializeDefaultColors();
                    colorLegend.InitializeAdditionalColors(GlobalParametersOpenings.LegendColorValues());
                    //---------------------------------------------------------------					
                    var tableLayoutPanel = new TableLayoutPanel();
                    tableLayoutPanel.Name = "tableLayoutBrowseAndLegend";
                    tableLayoutPanel.ColumnCount = 2;
                    tableLayoutPanel.ColumnStyles.Add(new ColumnStyle { });
                    tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                    tableLayoutPanel.RowCount = 1;
                    tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                    tableLayoutPanel.Dock = DockStyle.Fill;
                    tableLayoutPanel.Controls.Add(this._ucFileSelection, 0, 0);
                    tableLayoutPanel.Controls.Add(colorLegend, 1, 0);
                    groupPanel.Controls.Add(tableLayoutPanel, 0, 0);
                    if (locationX == 0 && colorLegend.flowLayoutPanelColorValues.Controls.Count > 0)
                    {
                        int flowLayoutPanelWidth = colorLegend.flowLayoutPanelColorValues.Width;
                        int wdth = 0;
                        for (int i = 0; i < colorLegend.flowLayoutPanelColorValues.Controls.Count; i++)
                        {
                            wdth += colorLegend.flowLayoutPanelColorValues.Controls[i].Width + 6;
                            if (i == 2)
                            {
                                break;
                            }
                        }
                        if (wdth > flowLayoutPanelWidth)
                        {
                            this.Width = this.Width - flowLayoutPanelWidth + wdth;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        //---------------------------------------------------------------------------------
        /// <summary>
        /// Raised by outer controls (can be Revit controls), using its own domain
        /// </summary>
        public void buttonSelectNewFile_Click(object sender, EventArgs e)
        {
           TaskExecutor.ExecuteTaskModalOrModlessWithExternalEvent(SelectNewHTMLFile, ReaderShowManger.ModelessDomainName);
        }
        //---------------------------------------------------------------------------------
        private void SelectNewHTMLFile()
        {
            var documentHolder = new CutDocumentManager(this.bidData.DocumentHolder.UiApp);
            var browseView =
                new BrowseInterferenceFileWithDetailedReportExec(
                    new MepHtmlParser(documentHolder),
                    new NewPairsParser(documentHolder));
            WindowHelpCommand.SetWindowHelpCommand(browseView, EHelpWeb.GetHelpURL());

            browseView.SetDialogResult = true;
            browseView.InitData(this.bidData.DocumentHolder.UiApp, new ActionExecutor(this.bidData.DocumentHolder.UiApp), false);

            var result = browseView.ShowDialog() ?? false;
            if (result)
            {
                this._ucFileSelection.textBoxFilePath.Text = browseView.HtmlFilePath;
                this.bidData.BidDataHolder.AllElements = new List<ElementInfoCS>();
                this.bidData.COData = browseView.ModelData;
                if (!this.bidData.COData.InsertedPairs.IsNullOrEmpty())
                {
                    this.bidData.COData.CollectElementsForElementPairs(this.bidData.COData.InsertedPairs);
                    this.bidData.BidDataHolder.AllElements =
                        CutOpeningPro.Models.Pair.ElementPairUtils.ConvertElementPairsToElementInfoCSList(this.bidData.COData.InsertedPairs, this.bidData.DocumentHolder.CurrentProjectDocument);
                }
                if (!this.bidData.COData.ReadPairs.IsNullOrEmpty())
                {
                    this.bidData.BidDataHolder.AllElements.AddRange(
                        CutOpeningPro.Models.Pair.ElementPairUtils.ConvertElementPairsToElementInfoCSList(this.bidData.COData.ReadPairs, this.bidData.DocumentHolder.CurrentProjectDocument));
                    if (this.bidData.COData.ReadPairs.All(x => x.OpeningDimensionsType == Enums.OpeningSizeType.ByOffset)) this.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsByOffset();
                    else if (this.bidData.COData.ReadPairs.All(x => x.OpeningDimensionsType == Enums.OpeningSizeType.DefinedSize)) this.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumnsDefinedSize();
                    else this.bidData.BidDataHolder.AdditionalVisibleColumns = GlobalParametersOpenings.AdditionalHtmlOpeningColumns();
                }
                this.bidData.BidDataHolder.BuildTable(false, false);
                this.bidData.UpdateTree();
            }
        }
        //---------------------------------------------------------------------------------------
        void SavePosition()
        {
            FormHtmlReader.locationX = this.Location.X;
            FormHtmlReader.locationY = this.Location.Y;

            FormHtmlReader.height = this.Height;
            FormHtmlReader.width = this.Width;
            try
            {
                FormHtmlReader.splitterDistance = this.bidData.splitContainerTreeAndDataGridView.SplitterDistance;
            }
            catch
            {
            }
        }
        //---------------------------------------------------------------------------------------
        void SetPosition()
        {
            if (FormHtmlReader.locationX != 0)
            {
                this.Location = new Point(FormHtmlReader.locationX, FormHtmlReader.locationY);
                    this.Size = new Size(FormHtmlReader.width, FormHtmlReader.height);
                try
                {
                    this.bidData.splitContainerTreeAndDataGridView.SplitterDistance = FormHtmlReader.splitterDistance;
                }
                catch
                {
                }
            }
            else this.Location = new Point(100, 100);
        }
        //----------------------------------------------------------------------------
        public void OpenHelp(object sender, HelpEventArgs hlpevent)
        {
            BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.ShowHelp();
        }
        //---------------------------------------------------------------------------------
		protected virtual void FormHtmlReader_Shown(object sender, EventArgs e)
		{
			try
			{
				if (this.bidData._elementViewControl != null)
				{
					bidData._elementViewControl.SelectElementsInProject(false);
				}
			}
			catch
			{
			}
			bidData.ColorCells();
		}
        //---------------------------------------------------------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormHtmlReader));
            this.bidData = new BraveNo.Revit.CutOpeningPro.MepOpenings.UI.Forms.UC.UcBidDataCO();
            this.SuspendLayout();
            // 
            // bidData
            // 
            this.bidData.AllowMultiCategory = true;
            this.bidData.COData = null;
            this.bidData.CONFIG = null;
            this.bidData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bidData.DocumentHolder = ((BraveNo.ElementExtentions.DocumentContainer)(null));
            this.bidData.GroupFields = null;
            this.bidData.ITreeViewController = null;
            this.bidData.Location = new System.Drawing.Point(6, 6);
            this.bidData.Margin = new System.Windows.Forms.Padding(15);
            this.bidData.Name = "bidData";
            this.bidData.Size = new System.Drawing.Size(919, 340);
            this.bidData.TabIndex = 0;
            this.bidData.TreeRows = null;
            this.bidData.TreeViewRootName = null;
            // 
            // FormHtmlReader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(931, 352);
            this.Controls.Add(this.bidData);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(100, 100);
            this.MinimumSize = new System.Drawing.Size(603, 184);
            this.Name = "FormHtmlReader";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Read Interference Check Data";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormHtmlReader_FormClosing);
            this.Load += new System.EventHandler(this.FormHtmlReader_Load);
            this.Shown += new System.EventHandler(this.FormHtmlReader_Shown);
            this.ResumeLayout(false);

        }



        #endregion
    }
}
