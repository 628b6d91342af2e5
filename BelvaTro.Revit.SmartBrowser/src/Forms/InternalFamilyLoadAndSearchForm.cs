using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser.ExternalCommands;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// The internal browser: finds the families of the active library by name and loads a type
    /// into the model; the load is queued for the host's Idling event.
    /// </summary>
    public class InternalFamilyLoadAndSearchForm : System.Windows.Forms.Form
    {
        private readonly UIApplication _uiApp;
        private readonly List<oFamily> _families = new List<oFamily>();

        internal TextBox textBoxSearch = new TextBox { Name = "textBoxSearch", Dock = DockStyle.Top };
        internal ListBox listBoxFamilies = new ListBox { Name = "listBoxFamilies", Dock = DockStyle.Fill, DisplayMember = "FamilyName" };
        internal ListBox listBoxTypes = new ListBox { Name = "listBoxTypes", Dock = DockStyle.Bottom, Height = 120, DisplayMember = "Name" };
        internal Button buttonLoad = new Button { Name = "buttonLoad", Dock = DockStyle.Bottom };

        /// <summary>
        /// Set when the form should be raised on the next Idling call.
        /// </summary>
        public bool CheckForMinimized { get; set; }

        public InternalFamilyLoadAndSearchForm(UIApplication uiApp, bool proSB)
        {
            _uiApp = uiApp;
            Name = "InternalFamilyLoadAndSearchForm";
            Text = CurrentComponent.Component.DisplayName;
            Width = 360;
            Height = 520;
            buttonLoad.Text = Localization.GetString("buttonLoad", "Load");
            Controls.Add(listBoxFamilies);
            Controls.Add(textBoxSearch);
            Controls.Add(listBoxTypes);
            Controls.Add(buttonLoad);
            textBoxSearch.TextChanged += (s, e) => ShowFamilies();
            listBoxFamilies.SelectedIndexChanged += (s, e) =>
            {
                listBoxTypes.DataSource = (listBoxFamilies.SelectedItem as oFamily)?.Types;
            };
            buttonLoad.Click += (s, e) => LoadSelectedType();

            LibraryLocation library = new LibrariesConfigFactory().Construct().Load()?.ActiveLibrary();
            if (library != null)
            {
                Families families = new FamiliesXmlLibraryRepositoryFactory().Construct(library).Load();
                if (families?.Family != null)
                {
                    _families.AddRange(families.Family.OrderBy(f => f.FamilyName));
                }
            }
            ShowFamilies();
            Ac.ProgressBar.Progress.Hide();
        }

        /// <summary>
        /// The families whose name holds the search text, in any case.
        /// </summary>
        private void ShowFamilies()
        {
            string text = textBoxSearch.Text.Trim();
            listBoxFamilies.DataSource = _families.Where(f => f.FamilyName != null && f.FamilyName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        private void LoadSelectedType()
        {
            oFamily family = listBoxFamilies.SelectedItem as oFamily;
            oType type = listBoxTypes.SelectedItem as oType;
            if (family == null || type == null)
            {
                return;
            }
            ExternalCommandInternalFamilyBrowser.EnqueueTask(() =>
            {
                Document doc = _uiApp.ActiveUIDocument.Document;
                using (Transaction transaction = new Transaction(doc, "Load family type"))
                {
                    transaction.Start();
                    doc.LoadFamilySymbol(family.Path, type.Name, out FamilySymbol symbol);
                    transaction.Commit();
                }
            });
        }
    }
}
