using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// The job editor: the job's saved versions (XMLController) and column setups (ConfigController)
    /// above the grid of the job's families (SB_BidBrowser2). The statics name the job last opened.
    /// </summary>
    public class FormModifyFamilies : Form
    {
        /// <summary>The job's settings folder under the application data folder: library\job.</summary>
        public static string TopFolder;
        public static string JobName;
        /// <summary>The folder of the job's saved versions.</summary>
        public static string JobDirectory;
        /// <summary>The library or version file the job was opened from, without extension.</summary>
        public static string OpendFileNameWithoutExtension;
        /// <summary>Set while a save runs to close the form.</summary>
        public static bool Saving;

        public SB_BidBrowser2 bidBrowser;
        public XMLController XmlController;
        public string OriginalFilePath;
        public XmlInformation XmlInformation;
        /// <summary>The type infos of the grid's rows, as the table was last built.</summary>
        public List<FamilyTypeInfo> FamilyTypesAndParameters = new List<FamilyTypeInfo>();

        private readonly UIApplication _uiApp;
        private readonly Families _families;
        private readonly TableLayoutPanel _tableLayoutPanelControllers = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 1, RowCount = 2 };

        public FormModifyFamilies(UIApplication uiApp, string openedFileNameWithoutExtension, Families families)
        {
            _uiApp = uiApp;
            _families = families;
            OpendFileNameWithoutExtension = openedFileNameWithoutExtension;
            Name = "FormModifyFamilies";
            Text = Ac.Mui.Localization.GetString("FormModifyFamilies");
            ClientSize = new System.Drawing.Size(1000, 650);
            StartPosition = FormStartPosition.CenterScreen;
            bidBrowser = new SB_BidBrowser2 { Dock = DockStyle.Fill, FormModifyFamilies = this, UserFamilies = families };
            // A typed value is checked against its parameter's storage and units before it is taken.
            bidBrowser.dataGridView.CellValidating += bidBrowser.dataGridView_CellValidating;
            Controls.Add(bidBrowser);
            Controls.Add(_tableLayoutPanelControllers);
        }

        /// <summary>
        /// Sets the job's column and grouping files, adds the controllers, lists the saved versions
        /// and fills the grid with the job's families.
        /// </summary>
        public void InitializeConfiguration()
        {
            SB_CommonControlers.selectedParametersFileName = SBGlobalConstants.Prefix__sp + JobName + ".xml";
            SB_CommonControlers.groupingFileName = SBGlobalConstants.Prefix__sg + JobName + ".xml";

            var configController = new ConfigController(bidBrowser) { SortFilterController = new SB_SortFilterContr(), InsertIntoGroupBox = true };
            XmlController = new XMLController(_tableLayoutPanelControllers, 0, 0, configController)
            {
                BidBrowser = bidBrowser,
                XmlInformation = XmlInformation,
                OriginalFilePath = OriginalFilePath,
                JobDirectory = JobDirectory,
            };
            configController.Initialize(_tableLayoutPanelControllers, 0, 1);
            bidBrowser.XmlController = XmlController;
            bidBrowser.ConfigurationController = configController;
            bidBrowser._uiApp = _uiApp;
            bidBrowser._document = _uiApp?.ActiveUIDocument?.Document;
            bidBrowser._controler = new SB_CommonControlers
            {
                FormDefaultParameters = oFamilyUtils.GetAllParameterAsParameterInfo(_families.Family, true).Values.ToList(),
            };

            XmlController.FillComboBoxWithSavedBackUps();
            XmlController.ComboBoxSaved.Enabled = true;
            XmlController.ButtonDelete.Enabled = true;
            XmlController.ButtonShowEdit.Enabled = true;
            XmlController.DisableControl(false);
            XmlController.TextBoxShortDescription.Text = XmlInformation?.ShortDescription;
            configController.ComboBoxSavedConfiguration.Enabled = true;
            configController.ButtonSaveAs.Enabled = true;

            // A copy: the refill empties the grid's list before it takes the new one.
            bidBrowser.RefillData(_families.Family.ToList());
        }
    }
}
