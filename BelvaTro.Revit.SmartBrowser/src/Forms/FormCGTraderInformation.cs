/*
 * Shows a fixed-size information window with a static HTML notice in an embedded browser. The
 * constructor builds the controls and then localizes their text. When the form loads, the notice
 * is written into the browser and, outside the designer, the window is placed by the mouse
 * pointer.
 */
namespace BelvaTro.Revit.SmartBrowser.Forms {
    using System;
    using System.Windows.Forms;

    public class FormCGTraderInformation : Form {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Fills the whole client area and is the form's only control; its content is set only
        /// through DocumentText in FillData.
        /// </summary>
        private WebBrowser webBrowserInfo;

        public FormCGTraderInformation() {
            this.InitializeComponent();
            // This must follow InitializeComponent, because the controls it sets text on are
            // created there.
            Ac.Mui.Localization.SetControlsText(this);
        }
        private void FormCGTraderInformation_Load(object sender, EventArgs e) {
            this.FillData();
            // Only at run time, so the designer preview is not moved to the pointer.
            if (this.DesignMode == false)
                BraveNo.Revit.Extentions.Common.Controls.MyGUI.SetFormLocationByMouse(this);
        }
        /// <summary>
        /// Setting DocumentText replaces whatever page the browser holds, so calling this again
        /// just reloads the same notice.
        /// </summary>
        private void FillData() {
            // Scroll bars are turned off, so this text must fit the 784 by 152 area or it is
            // clipped.
            this.webBrowserInfo.DocumentText = "<html><body style='background-color:#d3d8db; color:#354f68'>Connection with <a href='http://www.cgtrader.com/' target='_blank'>www.CGTrader.com</a> can be disabled for your company if it’s needed. Please contact us <a href='mailto:info@vendor.example' target='_blank'>info@vendor.example</a><br/><br/>Smart Browser© extension provides a direct link to the online store for Revit® and other formats of 3D models (3ds Max, Maya, etc.) at <a href='http://www.cgtrader.com/' target='_blank'>CGtrader</a> - allowing the user to easily buy, sell or share the appropriate Revit families without leaving the Autodesk Revit software environment. This connection is created to show that Smart Browser can be adjusted to your company where content database is stored in any server or cloud.</body></html>";
        }
        protected override void Dispose(bool disposing) {
            // Managed components are released only when disposing is true; the base call runs on
            // both paths.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCGTraderInformation));
            this.webBrowserInfo = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowserInfo
            // 
            this.webBrowserInfo.Dock = DockStyle.Fill;
            this.webBrowserInfo.Location = new System.Drawing.Point(0, 0);
            this.webBrowserInfo.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserInfo.Name = "webBrowserInfo";
            this.webBrowserInfo.ScrollBarsEnabled = false;
            this.webBrowserInfo.Size = new System.Drawing.Size(784, 152);
            this.webBrowserInfo.TabIndex = 0;
            // 
            // FormCGTraderInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(784, 152);
            this.Controls.Add(this.webBrowserInfo);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Name = "FormCGTraderInformation";
            this.Text = "cgtrader.com";
            this.Load += new EventHandler(this.FormCGTraderInformation_Load);
            this.ResumeLayout(false);
        }
    }
}
