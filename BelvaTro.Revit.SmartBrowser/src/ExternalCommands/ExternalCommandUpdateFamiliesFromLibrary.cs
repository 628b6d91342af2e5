using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using Ac.Mui;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;
using BelvaTro.SmartBrowser.DAL.BrowserSettingsRepository;
using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    /// <summary>
    /// Loads the project's families that the active library holds again from the library's files,
    /// over the project's copies (their types and values), in one transaction; tells which were
    /// updated and which the library lacks.
    /// </summary>
    public class ExternalCommandUpdateFamiliesFromLibrary
    {
        public static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            Document doc = uiApp.ActiveUIDocument.Document;
            LibraryLocation library = new LibrariesConfigFactory().Construct().Load()?.ActiveLibrary();
            Families families = library == null ? null : new FamiliesXmlLibraryRepositoryFactory().Construct(library).Load();
            string problem = doc.IsFamilyDocument ? Localization.GetString("messageUpdateOnlyInProject")
                : families?.Family == null ? Localization.GetString("messageNoActiveLibrary") : null;
            if (problem != null)
            {
                MessageBox.Show(problem, ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return Autodesk.Revit.UI.Result.Cancelled;
            }

            List<string> updated = new List<string>();
            List<string> notFound = new List<string>();
            using (Transaction transaction = new Transaction(doc, ConfigAppDomain.GetComponentDisplayName()))
            {
                transaction.Start();
                foreach (Family family in new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().OrderBy(f => f.Name).ToList())
                {
                    oFamily libraryFamily = families.Family.FirstOrDefault(f => f.FamilyName == family.Name && InputOutputUtilities.FileExists(f.Path));
                    LoadFamilyResult result = new LoadFamilyResult();
                    if (libraryFamily != null)
                    {
                        FamilyLoaderUtilities.LoadFamilyOverwriteExisting(doc, libraryFamily.Path, false, ref result, null, null);
                    }
                    (result.Loaded ? updated : notFound).Add(family.Name);
                }
                transaction.Commit();
            }
            MessageBox.Show(
                string.Format(Localization.GetString("messageFamiliesUpdatedFromLibrary"), library.StorageName, string.Join(", ", updated), string.Join(", ", notFound)),
                ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
