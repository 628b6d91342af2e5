/*
 * Hosts a grid control in a dialog that pairs each element row with mapping entries held in extra
 * columns, and stores those pairs in the project document. The OK handler walks every data row and
 * gathers the MappingElementInfo objects found in the mapping columns. It then wraps them under a
 * MappingElementInfo built from the row's element, and writes the whole set inside one document
 * transaction. Window position, size and splitter distance are kept in static fields, so the next
 * instance in the same process reopens where the last one closed. When the form is shown, project
 * commands are disabled and the grid cells are coloured.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using BraveNo.ElementExtentions;
using BraveNo.Repository;
using BraveNo.Revit.CutOpeningPro.Forms.Controllers;
using BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping;
using BraveNo.Revit.Extentions;
using BraveNo.Revit.Extentions.BIDGUI.Utils;
using BraveNo.Revit.Extentions.Utilities;
using BraveNo.Utilities;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.CutOpeningPro.Forms.DamperUI
{
    public class FormDampersConfiguration : Form, F1Help
    {
        /// <summary>
        /// Static so the values outlive the form instance; SetPosition reads a locationX of 0 as
        /// nothing saved yet.
        /// </summary>
        private static int locationX;
        private static int locationY;
        /// <summary>
        /// Public and static, so other code in the process can read or overwrite the size that
        /// SetPosition restores.
        /// </summary>
        public static int height;
        public static int width;

        private static int splitterDistance;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The hosted control supplies the data table, the mapping column list, the document
        /// holders and the Cancel event this form subscribes to.
        /// </summary>
        public UcBidDataDampersConfiguration bidData;

        public FormDampersConfiguration()
        {
            InitializeComponent();

            // Only the Cancel event is subscribed here, and only outside design mode.
            if (!DesignMode)
            {
                bidData.CancelClick +=
                    new System.EventHandler(bidData_CancelClick);
            }
        }

        /// <summary>
        /// The result is OK only when the table has rows, mapping columns exist and the write
        /// commits; empty input or any exception gives Cancel, and the form closes in every case.
        /// </summary>
        public void bidData_OkClick(object sender, EventArgs e)
        {
            try
            {
                if (bidData.BidDataHolder != null &&
                    bidData.BidDataHolder.DT != null &&
                    bidData.BidDataHolder.DT.Rows != null &&
                    bidData.BidDataHolder.DT.Rows.Count > 0 &&
                    bidData.MappingColumnsData != null &&
                    bidData.MappingColumnsData.Count > 0)
                {
                    List<MappingElementInfo> elementMappings = new List<MappingElementInfo>();

                    foreach (DataRow row in bidData.BidDataHolder.DT.Rows)
                    {
                        // Stays null until a mapping cell is found, so the null check below leaves
                        // out rows with no mapping at all.
                        List<MappingElementInfo> mappAdditionalMappings = null;

                        foreach (var item in bidData.MappingColumnsData)
                        {
                            // Mapping columns missing from the table are skipped, since indexing a
                            // DataRow by an unknown column name throws.
                            if (bidData.BidDataHolder.DT.Columns.Contains(item.AdditionalColumn.ColumnName))
                            {
                                // The as cast turns empty (DBNull) or other-typed cells into null,
                                // which are ignored; a row with two mapping columns, one filled
                                // and one empty, yields a list of one entry.
                                MappingElementInfo mappingInfo = row[item.AdditionalColumn.ColumnName] as MappingElementInfo;

                                if (mappingInfo != null)
                                {
                                    if (mappAdditionalMappings == null)
                                    {
                                        mappAdditionalMappings = new List<MappingElementInfo>();
                                    }
                                    // Tags the entry with the column it came from, since the flat
                                    // list itself does not keep that.
                                    mappingInfo.MappingColumnName = item.AdditionalColumn.ColumnName;
                                    mappAdditionalMappings.Add(mappingInfo);
                                }
                            }
                        }

                        // Built for every row, but used only when the row had at least one
                        // mapping.
                        ElementInfoCS ei =
                            BidDataUtils.GetElementInfoFromDataGridRow
                            (row, null, false);

                        if (mappAdditionalMappings != null && ei != null)
                        {
                            MappingElementInfo mappingInfo =
                                MappingElementInfo.CreateMappingElementInfo(ei);
                            if (mappingInfo != null)
                            {
                                mappingInfo.mappedTo = mappAdditionalMappings;
                                elementMappings.Add(mappingInfo);
                            }
                        }
                    }

                    // The write must happen between start and commit. If anything throws before
                    // the commit, the catch rolls the transaction back and turns the result into
                    // Cancel.
                    bidData.BidDataHolder.DocumentHolder.
                        StartTransaction(Text);

                    // If no row had mappings, elementMappings is empty, yet an empty mapping set
                    // is still written and the result is OK.
                    MappingInfo mapping = new MappingInfo(elementMappings);

                    MappingPersistance.WriteElementPairCollectionForDocument
                        (bidData.DocumentHolder.CurrentProjectDocument, mapping);

                    bidData.BidDataHolder.DocumentHolder.CommitTransaction(false, false);

                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            catch
            {
                // The null-conditional calls let the handler reach Cancel even when the holder is
                // missing.
                bidData.BidDataHolder?.DocumentHolder?.CommitTransaction(true);
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }

        public void bidData_CancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void FormDampersConfiguration_Load(object sender, EventArgs e)
        {
            SetPosition();
        }

        private void FormDampersConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
            SavePosition();
        }

        /// <summary>
        /// Runs from FormClosing, so the values are captured whichever result closes the form.
        /// </summary>
        private void SavePosition()
        {
            locationX = Location.X;
            locationY = Location.Y;
            height = Height;
            width = Width;
            // A failure reading the splitter is ignored so the position and size above are still
            // kept.
            try
            {
                splitterDistance = bidData.splitContainerTreeAndDataGridView.SplitterDistance;
            }
            catch
            {
            }
        }

        private void SetPosition()
        {
            // Size is restored together with location, so width and height are applied only after
            // a closing has saved them.
            if (locationX != 0)
            {
                this.Location = new System.Drawing.Point(locationX, locationY);
                this.Size = new Size(width, height);

                try
                {
                    bidData.splitContainerTreeAndDataGridView.SplitterDistance = splitterDistance;
                }
                catch
                {
                }
            }
            else
            {
                // On the first opening in the process, the form uses a fixed position and keeps
                // the designer size.
                this.Location = new System.Drawing.Point(100, 100);
            }
        }

        // Handle Help events from Windows Forms.
        public void OpenHelp(System.Object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            AppDomainUtils.ConfigAppDomain.ShowHelp();
        }

        /// <summary>
        /// Each step has its own try, so a failure disabling commands does not stop element
        /// selection; ColorCells runs after both and its exceptions are not caught.
        /// </summary>
        protected virtual void FormDampersConfiguration_Shown(object sender, EventArgs e)
        {
            try
            {
                if (bidData.CommandsController != null)
                {
                    bidData.CommandsController.EnableAllCommands(false);
                }
            }
            catch
            {
            }


            try
            {
                if (bidData._elementViewControl != null)
                {
                    bidData._elementViewControl.SelectElementsInProject(false);
                }
            }
            catch
            {
            }
            bidData.ColorCells();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// StartPosition is Manual, so the Location set here and by SetPosition is honoured; the
        /// Load, Shown and FormClosing handlers wired here drive SetPosition, the shown setup and
        /// SavePosition.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDampersConfiguration));
            this.bidData = new UcBidDataDampersConfiguration();
            this.SuspendLayout();
            // 
            // bidData
            // 
            this.bidData.AllowMultiCategory = true;
            this.bidData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bidData.DocumentHolder = null;
            this.bidData.GroupFields = null;
            this.bidData.ITreeViewController = null;
            this.bidData.Location = new System.Drawing.Point(6, 6);
            this.bidData.MappingColumnsData = null;
            this.bidData.Margin = new System.Windows.Forms.Padding(15);
            this.bidData.Name = "bidData";
            this.bidData.Size = new System.Drawing.Size(1052, 340);
            this.bidData.TabIndex = 0;
            this.bidData.TreeRows = null;
            this.bidData.TreeViewRootName = null;
            // 
            // FormDampersConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1064, 352);
            this.Controls.Add(this.bidData);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Location = new System.Drawing.Point(100, 100);
            this.MinimumSize = new System.Drawing.Size(603, 184);
            this.Name = "FormDampersConfiguration";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Insert/Modify Openings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormDampersConfiguration_FormClosing);
            this.Load += new System.EventHandler(this.FormDampersConfiguration_Load);
            this.Shown += new System.EventHandler(this.FormDampersConfiguration_Shown);
            this.ResumeLayout(false);
        }
    }
}
