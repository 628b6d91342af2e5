using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Binding = Autodesk.Revit.DB.Binding;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.SharedParameterCreationManager
{
    /// <summary>
    /// Lists the parameters of the shared parameter file; OK adds the checked ones to the family
    /// being edited, or binds them in a project to CategoriesForParameterCreation. The caller holds
    /// the transaction.
    /// </summary>
    public class SharedParameterCreationManagerForm : Form
    {
        private readonly UIApplication _uiApp;
        private readonly List<ExternalDefinition> _definitions = new List<ExternalDefinition>();

        internal CheckedListBox checkedListBoxParameters = new CheckedListBox { Name = "checkedListBoxParameters", Width = 320, Height = 200, CheckOnClick = true };
        internal CheckBox checkBoxInstance = new CheckBox { Name = "checkBoxInstance", AutoSize = true, Checked = true };
        internal Button buttonOK = new Button { Name = "buttonOK" };
        internal Button buttonCancel = new Button { Name = "buttonCancel", DialogResult = DialogResult.Cancel };

        /// <summary>
        /// Categories a project parameter is bound to; null in a family.
        /// </summary>
        public List<Category> CategoriesForParameterCreation { get; set; }

        public SharedParameterCreationManagerForm(UIApplication uiApp)
        {
            _uiApp = uiApp;
            Name = "SharedParameterCreationManagerForm";
            Text = Localization.GetString("SharedParameterCreationManagerForm", "Create shared parameters");
            checkBoxInstance.Text = Localization.GetString("checkBoxInstance", "Instance");
            buttonOK.Text = Localization.GetString("buttonOK", "OK");
            buttonCancel.Text = Localization.GetString("buttonCancel", "Cancel");
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            panel.Controls.AddRange(new Control[] { checkedListBoxParameters, checkBoxInstance, buttonOK, buttonCancel });
            Controls.Add(panel);
            AutoSize = true;
            CancelButton = buttonCancel;
            StartPosition = FormStartPosition.CenterScreen;
            buttonOK.Click += ButtonOK_Click;

            DefinitionFile file = uiApp.Application.OpenSharedParameterFile();
            if (file != null)
            {
                foreach (DefinitionGroup group in file.Groups)
                {
                    foreach (ExternalDefinition definition in group.Definitions)
                    {
                        _definitions.Add(definition);
                        checkedListBoxParameters.Items.Add(group.Name + ": " + definition.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Off: OK only keeps the choice, for the caller to create the parameters in other
        /// documents with CreateParameters.
        /// </summary>
        public bool CreateInActiveDocument { get; set; } = true;

        /// <summary>
        /// Creates the checked parameters in the active document; a failure is shown and the form
        /// stays open.
        /// </summary>
        private void ButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (CreateInActiveDocument)
                {
                    CreateParameters(_uiApp.ActiveUIDocument.Document);
                }
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Adds the checked parameters to a family document that lacks them, or binds them in a
        /// project to CategoriesForParameterCreation; the caller holds the transaction.
        /// </summary>
        public void CreateParameters(Document doc)
        {
            foreach (int index in checkedListBoxParameters.CheckedIndices)
            {
                ExternalDefinition definition = _definitions[index];
                if (doc.IsFamilyDocument)
                {
                    if (doc.FamilyManager.get_Parameter(definition.Name) == null)
                    {
                        doc.FamilyManager.AddParameter(definition, BuiltInParameterGroup.PG_DATA, checkBoxInstance.Checked);
                    }
                }
                else
                {
                    CategorySet categories = new CategorySet();
                    foreach (Category category in CategoriesForParameterCreation ?? new List<Category>())
                    {
                        categories.Insert(category);
                    }
                    Binding binding = checkBoxInstance.Checked ? (Binding)new InstanceBinding(categories) : new TypeBinding(categories);
                    doc.ParameterBindings.Insert(definition, binding, BuiltInParameterGroup.PG_DATA);
                }
            }
        }
    }
}
