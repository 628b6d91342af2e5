using System;
using System.Windows.Forms;
using Ac.Mui;
using BelvaTro.Revit.SmartBrowser.CgTraderWeb;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ModifyManager
{
    /// <summary>
    /// The details of a library file (company, who made and changed it, when, descriptions). OK
    /// puts the fields into XmlInformation: a new header (new ID, current version) when
    /// CreatingNewXML, else the one given.
    /// </summary>
    public class FormXMLInformation : Form
    {
        public TextBox TextBoxCompanyName = new TextBox { Name = "textBoxCompanyName", Width = 360 };
        public TextBox TextBoxPersonCreated = new TextBox { Name = "textBoxPersonCreated", Width = 360 };
        public TextBox TextBoxPersonModified = new TextBox { Name = "textBoxPersonModified", Width = 360 };
        public TextBox TextBoxDateCreated = new TextBox { Name = "textBoxDateCreated", Width = 360 };
        public TextBox TextBoxDateModified = new TextBox { Name = "textBoxDateModified", Width = 360 };
        public TextBox TextBoxShortDescription = new TextBox { Name = "textBoxShortDescription", Width = 360 };
        public RichTextBox RichTextBoxDescription = new RichTextBox { Name = "richTextBoxDescription", Width = 360, Height = 80 };
        public Button ButtonOK = new Button { Name = "buttonOK", DialogResult = DialogResult.OK };
        private Button _buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        public XmlInformation XmlInformation { get; set; }

        public bool CreatingNewXML { get; set; }

        /// <summary>
        /// The dates can be typed in; otherwise they are stamped (the modification date on OK).
        /// </summary>
        public bool ShowEdit { get; set; }

        public FormXMLInformation()
        {
            Name = "FormXMLInformation";
            Text = Localization.GetString("FormXMLInformation", "Library information");
            ButtonOK.Text = Localization.GetString("buttonOK", "OK");
            _buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            AddField(panel, "labelCompanyName", "Company", TextBoxCompanyName);
            AddField(panel, "labelPersonCreated", "Created by", TextBoxPersonCreated);
            AddField(panel, "labelDateCreated", "Date created", TextBoxDateCreated);
            AddField(panel, "labelPersonModified", "Modified by", TextBoxPersonModified);
            AddField(panel, "labelDateModified", "Date modified", TextBoxDateModified);
            AddField(panel, "labelShortDescription", "Short description", TextBoxShortDescription);
            AddField(panel, "labelDescription", "Modification description", RichTextBoxDescription);
            panel.Controls.AddRange(new Control[] { ButtonOK, _buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            AcceptButton = ButtonOK;
            CancelButton = _buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            ButtonOK.Click += ButtonOK_Click;
            Load += (s, e) => TextBoxDateCreated.ReadOnly = TextBoxDateModified.ReadOnly = !ShowEdit;
        }

        private static void AddField(FlowLayoutPanel panel, string key, string text, Control control)
        {
            panel.Controls.Add(new Label { Text = Localization.GetString(key, text), AutoSize = true });
            panel.Controls.Add(control);
        }

        /// <summary>
        /// Shows the fields of XmlInformation.
        /// </summary>
        public void AssignInitialData()
        {
            TextBoxCompanyName.Text = XmlInformation.CompanyName;
            TextBoxPersonCreated.Text = XmlInformation.PersonCreated;
            TextBoxPersonModified.Text = XmlInformation.PersonModified;
            TextBoxDateCreated.Text = XmlInformation.DateCreated;
            TextBoxDateModified.Text = XmlInformation.DateModified;
            TextBoxShortDescription.Text = XmlInformation.ShortDescription;
            RichTextBoxDescription.Text = XmlInformation.ModificationDescription;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            if (CreatingNewXML || XmlInformation == null)
                XmlInformation = new XmlInformation { ID = Guid.NewGuid(), Version = SBGlobalConstants.XML_Version };
            else if (!ShowEdit)
                TextBoxDateModified.Text = Functions.GetTimestampWithHoursAndMinutes(DateTime.Now, false);
            XmlInformation.CompanyName = TextBoxCompanyName.Text;
            XmlInformation.PersonCreated = TextBoxPersonCreated.Text;
            XmlInformation.PersonModified = TextBoxPersonModified.Text;
            XmlInformation.DateCreated = TextBoxDateCreated.Text;
            XmlInformation.DateModified = TextBoxDateModified.Text;
            XmlInformation.ShortDescription = TextBoxShortDescription.Text;
            XmlInformation.ModificationDescription = RichTextBoxDescription.Text;
        }
    }
}
