/*
 * Shows two drop-down lists of opening family names taken from a SelectedOpeningFamilyNames object
 * and writes the picks back into that same object. The constructor stores the object and sets
 * localized control text. FillComboboxesWithFamilies then binds both lists, restores the saved
 * names and sets _loaded. After that, each SelectedIndexChanged handler copies its list's current
 * item into the matching name property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies;
using Ac.Mui;

namespace BraveNo.Revit.CutOpeningPro.Forms.Controllers
{
    /// <summary>
    /// Edits the round and rectangular opening names in the shared settings object in place.
    /// </summary>
    public class UCSelectedFamily : UserControl
    {
        /// <summary>
        /// Stays false until FillComboboxesWithFamilies finishes, because assigning DataSource
        /// raises SelectedIndexChanged and would overwrite the saved names with the first list
        /// item.
        /// </summary>
        private bool _loaded;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanelControls;
        public Label labelRoundOpening;
        public Label labelRectOpening;
        private ComboBox comboBoxRoundOpenings;
        private ComboBox comboBoxRectOpenings;

        /// <summary>
        /// Holds the same object passed to the constructor, so changes made here are seen by
        /// whoever holds that object.
        /// </summary>
        public SelectedOpeningFamilyNames OpeningsFamilyConfig { get; set; }
        public UCSelectedFamily(SelectedOpeningFamilyNames openingsFamilyConfig)
        {
            InitializeComponent();
            // Localized text is applied only when not in design mode.
            if (!DesignMode)
            {
                Localization.SetControlsText(this);
            }

            // The lists are left empty here; they are filled only when FillComboboxesWithFamilies
            // is called.
            OpeningsFamilyConfig = openingsFamilyConfig;
        }

        /// <summary>
        /// Call after construction; until then combobox changes are not written to
        /// OpeningsFamilyConfig.
        /// </summary>
        public void FillComboboxesWithFamilies()
        {
            // round
            comboBoxRoundOpenings.DataSource = OpeningsFamilyConfig.RoundOpenings;
            // If restoring the saved name throws, fall back to the first item; on an empty list
            // SelectedIndex = 0 throws too.
            try
            {
                comboBoxRoundOpenings.SelectedItem = OpeningsFamilyConfig.RoundOpeningName;
            }
            catch
            {
                comboBoxRoundOpenings.SelectedIndex = 0;
            }

            // rect
            comboBoxRectOpenings.DataSource = OpeningsFamilyConfig.RectOpenings;
            // Follows the same restore-then-fallback steps as the round list.
            try
            {
                comboBoxRectOpenings.SelectedItem = OpeningsFamilyConfig.RectOpeningName;
            }
            catch
            {
                comboBoxRectOpenings.SelectedIndex = 0;
            }

            // Set last, so selection events raised while binding and restoring both lists are
            // ignored.
            _loaded = true;
        }

        private void comboBoxRoundOpenings_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loaded)
            {
                // Stores the selected item's string form as the round opening name.
                OpeningsFamilyConfig.RoundOpeningName = comboBoxRoundOpenings.SelectedItem.ToString();
            }
        }
        private void comboBoxRectOpenings_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loaded)
            {
                OpeningsFamilyConfig.RectOpeningName = comboBoxRectOpenings.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Frees the designer component container before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out one row of four columns (label, list, label, list), with the two list columns
        /// splitting the extra width 50/50.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanelControls = new TableLayoutPanel();
            labelRoundOpening = new Label();
            labelRectOpening = new Label();
            comboBoxRoundOpenings = new ComboBox();
            comboBoxRectOpenings = new ComboBox();
            tableLayoutPanelControls.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanelControls
            // 
            tableLayoutPanelControls.AutoSize = true;
            tableLayoutPanelControls.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanelControls.ColumnCount = 4;
            tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanelControls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanelControls.Controls.Add(labelRoundOpening, 0, 0);
            tableLayoutPanelControls.Controls.Add(labelRectOpening, 2, 0);
            tableLayoutPanelControls.Controls.Add(comboBoxRoundOpenings, 1, 0);
            tableLayoutPanelControls.Controls.Add(comboBoxRectOpenings, 3, 0);
            tableLayoutPanelControls.Dock = DockStyle.Fill;
            tableLayoutPanelControls.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanelControls.Name = "tableLayoutPanelControls";
            tableLayoutPanelControls.RowCount = 1;
            tableLayoutPanelControls.RowStyles.Add(new RowStyle());
            tableLayoutPanelControls.Size = new System.Drawing.Size(814, 27);
            tableLayoutPanelControls.TabIndex = 0;
            // 
            // labelRoundOpening
            // 
            labelRoundOpening.Anchor = AnchorStyles.Left;
            labelRoundOpening.AutoSize = true;
            labelRoundOpening.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelRoundOpening.Location = new System.Drawing.Point(3, 7);
            labelRoundOpening.Name = "labelRoundOpening";
            labelRoundOpening.Size = new System.Drawing.Size(103, 13);
            labelRoundOpening.TabIndex = 0;
            labelRoundOpening.Text = "Round Opening :";
            labelRoundOpening.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRectOpening
            // 
            labelRectOpening.Anchor = AnchorStyles.Left;
            labelRectOpening.AutoSize = true;
            labelRectOpening.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelRectOpening.Location = new System.Drawing.Point(394, 7);
            labelRectOpening.Name = "labelRectOpening";
            labelRectOpening.Size = new System.Drawing.Size(135, 13);
            labelRectOpening.TabIndex = 0;
            labelRectOpening.Text = "Rectangular Opening :";
            labelRectOpening.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBoxRoundOpenings
            // 
            comboBoxRoundOpenings.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxRoundOpenings.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxRoundOpenings.FormattingEnabled = true;
            comboBoxRoundOpenings.Location = new System.Drawing.Point(112, 3);
            comboBoxRoundOpenings.MinimumSize = new System.Drawing.Size(100, 0);
            comboBoxRoundOpenings.Name = "comboBoxRoundOpenings";
            comboBoxRoundOpenings.Size = new System.Drawing.Size(276, 21);
            comboBoxRoundOpenings.TabIndex = 1;
            comboBoxRoundOpenings.SelectedIndexChanged += comboBoxRoundOpenings_SelectedIndexChanged;
            // 
            // comboBoxRectOpenings
            // 
            comboBoxRectOpenings.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            comboBoxRectOpenings.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxRectOpenings.FormattingEnabled = true;
            comboBoxRectOpenings.Location = new System.Drawing.Point(535, 3);
            comboBoxRectOpenings.MinimumSize = new System.Drawing.Size(100, 0);
            comboBoxRectOpenings.Name = "comboBoxRectOpenings";
            comboBoxRectOpenings.Size = new System.Drawing.Size(276, 21);
            comboBoxRectOpenings.TabIndex = 2;
            comboBoxRectOpenings.SelectedIndexChanged += comboBoxRectOpenings_SelectedIndexChanged;
            // 
            // UCSelectedFamily
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(tableLayoutPanelControls);
            Name = "UCSelectedFamily";
            Size = new System.Drawing.Size(814, 27);
            tableLayoutPanelControls.ResumeLayout(false);
            tableLayoutPanelControls.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
