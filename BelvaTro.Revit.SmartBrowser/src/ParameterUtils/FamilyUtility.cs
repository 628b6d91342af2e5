using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelvaTro.Revit.SmartBrowser.CommonFunctions;
using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.Mui;
using BraveNo.BimCore.Enums;
using BraveNo.Utilities;

namespace BelvaTro.Revit.SmartBrowser.ParameterUtils
{
    /// <summary>
    /// Reads a family file into a library entry (as ReadParameters did) and keeps the entry and its
    /// previews up to date. Previews go to PngDwfxLocation, or beside the family file when it is
    /// not set.
    /// </summary>
    public class FamilyUtility
    {
        public FamilyUtility()
        {
        }

        public FamilyUtility(UIApplication uiApp)
        {
            UIApp = uiApp;
        }

        public UIApplication UIApp { get; set; }

        /// <summary>
        /// Number of files of the run.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// The folder above the families folder; ParentFolderName is taken from it.
        /// </summary>
        public string RootFolder { get; set; }

        /// <summary>
        /// The families folder, kept as each entry's RootFolder.
        /// </summary>
        public string RootPath { get; set; }

        public string PngDwfxLocation { get; set; }

        /// <summary>
        /// Opens the family file and reads it into a new entry with its PNG preview, and its DWFX
        /// when create3DDwf. Null, with reportOpenError set, for a file that cannot be opened or is
        /// not a family.
        /// </summary>
        public oFamily AnalizeFamily(string path, ref bool reportOpenError, bool create3DDwf)
        {
            Document doc = null;
            try
            {
                doc = OpenFamilyDocument(path);
                if (doc == null || !doc.IsFamilyDocument)
                {
                    LoggingUtilities.WriteToLogFileMessage(SmartBrowserMui.GetString("messageNotAFamily", "Not a family:"), path);
                    reportOpenError = true;
                    return null;
                }

                string directory = Path.GetDirectoryName(path);
                oFamily family = new oFamily
                {
                    FamilyName = Path.GetFileNameWithoutExtension(path),
                    FolderName = Path.GetFileName(directory),
                    ParentFolderName = GetParentFolderName(directory),
                    RootFolder = RootPath,
                    Path = path,
                    DateModified = InputOutputUtilities.GetLastWriteTime(path).ToString(),
                    Version = InputOutputUtilities.GetLastWriteTime(path).Year.ToString(),
                    UnitType = doc.DisplayUnitSystem.ToString(),
                    Category = doc.OwnerFamily.FamilyCategory?.Name,
                    CategoryID = doc.OwnerFamily.FamilyCategoryId.IntegerValue,
                    HostType = HostTypeManager.GetFamilyHostType(doc, doc.FamilyManager, true) + SmartBrowserMui.GetString("messageBased", " based"),
                    OmniclassTitle = doc.OwnerFamily.get_Parameter(BuiltInParameter.OMNICLASS_DESCRIPTION)?.AsString(),
                    Types = ReadTypes(doc, Path.GetFileNameWithoutExtension(path)),
                    FamilyParameters = ReadFamilyElementParameters(doc),
                };
                CreatePreviews(doc, family, create3DDwf);
                return family;
            }
            catch (Exception ex)
            {
                LoggingUtilities.WriteToLogFile(ex.Message, path, Count);
                reportOpenError = true;
                return null;
            }
            finally
            {
                try
                {
                    doc?.Close(false);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The older readers' form: with keepPreviewPaths the entry keeps the given preview paths
        /// (the PNG is made again in its folder). The last three flags change nothing here.
        /// </summary>
        public oFamily AnalizeFamily(string path, ref bool reportOpenError, bool create3DDwf, object progress, bool keepPreviewPaths,
                                     string pngPath, string dwfxPath, bool logOpening, bool showProgress, bool closeDocument)
        {
            string location = PngDwfxLocation;
            if (keepPreviewPaths && !string.IsNullOrEmpty(pngPath))
            {
                PngDwfxLocation = Path.GetDirectoryName(pngPath);
            }
            try
            {
                oFamily family = AnalizeFamily(path, ref reportOpenError, create3DDwf);
                if (family != null && keepPreviewPaths)
                {
                    family.PNGPath = pngPath;
                    family.DWFXPath = dwfxPath;
                }
                return family;
            }
            finally
            {
                PngDwfxLocation = location;
            }
        }

        /// <summary>
        /// Reads the entry again when its file changed since DateModified, and makes its previews
        /// again when thumbnailUpdateNeeded or updateThumbnails; the read entry keeps the
        /// library's XMLVersion. True when the entry changed.
        /// </summary>
        public bool UpdateFamily(ref oFamily family, bool create3DDwf, bool thumbnailUpdateNeeded, bool updateThumbnails = false)
        {
            if (family == null || !InputOutputUtilities.FileExists(family.Path))
            {
                return false;
            }
            bool outdated = InputOutputUtilities.GetLastWriteTime(family.Path).ToString() != family.DateModified;
            if (outdated)
            {
                bool error = false;
                oFamily read = AnalizeFamily(family.Path, ref error, create3DDwf);
                if (read == null)
                {
                    return false;
                }
                read.XMLVersion = family.XMLVersion;
                family = read;
                return true;
            }
            if (thumbnailUpdateNeeded || updateThumbnails)
            {
                Document doc = null;
                try
                {
                    doc = OpenFamilyDocument(family.Path);
                    CreatePreviews(doc, family, create3DDwf);
                    return true;
                }
                catch (Exception ex)
                {
                    LoggingUtilities.WriteToLogFile(ex.Message, family.Path, Count);
                }
                finally
                {
                    doc?.Close(false);
                }
            }
            return false;
        }

        /// <summary>
        /// Nothing to release: previews are exported by the host.
        /// </summary>
        public void DisposeThumCreator()
        {
        }

        /// <summary>
        /// Deletes the host's backups of the family (or project) file ("Door.0001.rfa" …) beside it.
        /// </summary>
        public static void DeleteBackupFiles(string path)
        {
            try
            {
                string directory = Path.GetDirectoryName(path);
                if (!Directory.Exists(directory))
                {
                    return;
                }
                string name = Path.GetFileNameWithoutExtension(path);
                foreach (string file in Directory.GetFiles(directory, name + ".*" + Path.GetExtension(path)))
                {
                    if (CommonFunctions.CommonFunctions.CheckIfFileIsBackupFile(file))
                    {
                        InputOutputUtilities.DeleteFile(file);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies a modification job to the family files: in each family the types marked
        /// deleted are deleted, renamed types renamed, and the type values and formulas that
        /// differ from the original library are set; the file is saved and its host backups
        /// deleted. The original library's entries are then read again from the files and the
        /// library saved at originalXmlPath.
        /// </summary>
        public static void OpenAndModifyFamilies(Families families, Families originalLibrary, UIApplication uiApp, string jobFilePath, string originalXmlPath)
        {
            if (families?.Family == null)
            {
                return;
            }
            FamilyUtility utility = new FamilyUtility(uiApp) { Count = families.Family.Count };
            foreach (oFamily family in families.Family)
            {
                if (!InputOutputUtilities.FileExists(family.Path))
                {
                    continue;
                }
                oFamily original = originalLibrary?.Family?.FirstOrDefault(f => f.Path == family.Path);
                Document doc = null;
                try
                {
                    doc = uiApp.Application.OpenDocumentFile(family.Path);
                    using (Transaction transaction = new Transaction(doc, "Modify family"))
                    {
                        transaction.Start();
                        ModifyTypes(doc.FamilyManager, family, original);
                        transaction.Commit();
                    }
                    doc.Save();
                }
                catch (Exception ex)
                {
                    LoggingUtilities.WriteToLogFile(ex.Message, family.Path, utility.Count);
                }
                finally
                {
                    doc?.Close(false);
                }
                DeleteBackupFiles(family.Path);

                if (original != null)
                {
                    // Read again even when the file's time (to the second) looks unchanged.
                    bool readError = false;
                    utility.RootPath = original.RootFolder;
                    utility.PngDwfxLocation = string.IsNullOrEmpty(original.PNGPath) ? null : Path.GetDirectoryName(original.PNGPath);
                    oFamily updated = utility.AnalizeFamily(family.Path, ref readError, !string.IsNullOrEmpty(original.DWFXPath));
                    if (updated != null)
                    {
                        updated.XMLVersion = original.XMLVersion;
                        updated.FolderName = original.FolderName;
                        updated.ParentFolderName = original.ParentFolderName;
                        originalLibrary.Family[originalLibrary.Family.IndexOf(original)] = updated;
                    }
                }
            }
            if (originalLibrary != null && !string.IsNullOrEmpty(originalXmlPath))
            {
                BraveNo.Utilities.AppDomainUtils.ApplicationData.SerializeXmlWithPath(originalLibrary, originalXmlPath);
            }
        }

        private static void ModifyTypes(FamilyManager manager, oFamily family, oFamily original)
        {
            foreach (oType type in family.Types ?? new List<oType>())
            {
                List<string> names = new List<string> { type.Name };
                if (type.TypeStatus?.OldTypeName != null)
                {
                    names.AddRange(type.TypeStatus.OldTypeName);
                }
                FamilyType familyType = manager.Types.Cast<FamilyType>().FirstOrDefault(t => names.Contains(t.Name));
                if (familyType == null)
                {
                    continue;
                }
                manager.CurrentType = familyType;
                if (type.TypeStatus != null && type.TypeStatus.action == ActionStatus.Delete)
                {
                    manager.DeleteCurrentType();
                    continue;
                }
                if (familyType.Name != type.Name)
                {
                    manager.RenameCurrentType(type.Name);
                }
                oType originalType = original?.Types?.FirstOrDefault(t => names.Contains(t.Name));
                foreach (ParameterData parameter in type.Parameters ?? new List<ParameterData>())
                {
                    FamilyParameter familyParameter = manager.get_Parameter(parameter.ParameterName);
                    if (familyParameter == null || familyParameter.IsReadOnly)
                    {
                        continue;
                    }
                    ParameterData originalParameter = originalType?.Parameters?.FirstOrDefault(p => p.ParameterName == parameter.ParameterName);
                    if ((parameter.Formula ?? string.Empty) != (originalParameter?.Formula ?? string.Empty))
                    {
                        manager.SetFormula(familyParameter, string.IsNullOrEmpty(parameter.Formula) ? null : parameter.Formula);
                    }
                    else if (string.IsNullOrEmpty(parameter.Formula) && parameter.ParameterValue != originalParameter?.ParameterValue)
                    {
                        SetValue(manager, familyParameter, parameter.ParameterValue);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the current type's value from its text as the library keeps it.
        /// </summary>
        private static void SetValue(FamilyManager manager, FamilyParameter parameter, string value)
        {
            switch (parameter.StorageType)
            {
                case StorageType.Double:
                    manager.SetValueString(parameter, value);
                    break;
                case StorageType.Integer:
                    manager.Set(parameter, int.Parse(value));
                    break;
                case StorageType.String:
                    manager.Set(parameter, value);
                    break;
            }
        }

        /// <summary>
        /// Type catalogs belong to model families; annotation families (tags) have none.
        /// </summary>
        public static bool CheckIfCategoryIsValidForTypeCatalogExport(ElementId categoryId)
        {
            return categoryId != null && categoryId != ElementId.InvalidElementId
                && !((BuiltInCategory)categoryId.IntegerValue).ToString().EndsWith("Tags");
        }

        /// <summary>
        /// The family document with the types of its type catalog, as the document of the family
        /// file: opened from a project (which has no file for it), it is saved over the file, so
        /// that it is saved there again and its catalog written beside it.
        /// </summary>
        public Document GetFamilyDocumentForFamilyWithTXT(string path)
        {
            Document doc = EditFamilyWithTXT(path);
            doc.SaveAs(path, new SaveAsOptions { OverwriteExistingFile = true });
            return doc;
        }

        /// <summary>
        /// The family is loaded into a new project (which reads the catalog) and opened from there.
        /// </summary>
        private Document EditFamilyWithTXT(string path)
        {
            Document project = UIApp.Application.NewProjectDocument(UnitSystem.Metric);
            Family family;
            using (Transaction transaction = new Transaction(project, "Load family"))
            {
                transaction.Start();
                project.LoadFamily(path, out family);
                transaction.Commit();
            }
            return project.EditFamily(family);
        }

        private Document OpenFamilyDocument(string path)
        {
            // A type catalog beside the family gives the types (ReadParameters' second branch).
            return InputOutputUtilities.FileExists(Path.ChangeExtension(path, ".txt"))
                ? EditFamilyWithTXT(path)
                : UIApp.Application.OpenDocumentFile(path);
        }

        /// <summary>
        /// The path from RootFolder to the folder, e.g. "Families\Doors".
        /// </summary>
        private string GetParentFolderName(string directory)
        {
            if (!string.IsNullOrEmpty(RootFolder) && directory.StartsWith(RootFolder, StringComparison.OrdinalIgnoreCase))
            {
                return directory.Substring(RootFolder.Length).TrimStart('\\', '/').Replace('/', '\\');
            }
            return Path.GetFileName(directory);
        }

        /// <summary>
        /// Unnamed types are skipped when there are several; a single unnamed type takes the family
        /// name.
        /// </summary>
        private static List<oType> ReadTypes(Document doc, string familyName)
        {
            FamilyManager manager = doc.FamilyManager;
            List<FamilyType> types = manager.Types.Cast<FamilyType>().ToList();
            List<oType> result = new List<oType>();
            foreach (FamilyType type in types)
            {
                if (types.Count > 1 && string.IsNullOrWhiteSpace(type.Name))
                {
                    continue;
                }
                oType oType = new oType
                {
                    Name = string.IsNullOrWhiteSpace(type.Name) ? familyName : type.Name,
                    Parameters = new List<ParameterData>()
                };
                foreach (FamilyParameter parameter in manager.Parameters)
                {
                    if (!string.IsNullOrEmpty(parameter.Definition.Name))
                    {
                        oType.Parameters.Add(ToParameterData(parameter, GetFamilyParameters.GetParameterValueAsString(doc, type, parameter)));
                    }
                }
                result.Add(oType);
            }
            return result;
        }

        private static ParameterData ToParameterData(FamilyParameter parameter, string value)
        {
            bool isShared = parameter.IsShared;
            return new ParameterData(parameter.Definition.Name, value, parameter.IsInstance, parameter.StorageType == StorageType.Double)
            {
                Formula = parameter.Formula,
                IsDeterminedByFormula = parameter.IsDeterminedByFormula,
                ParameterGUID = isShared ? parameter.GUID.ToString() : string.Empty,
                isShared = isShared,
                isReadOnly = parameter.IsReadOnly,
                BuiltInParam = parameter.Definition.BuiltInParameter,
                BuiltInStorageType = parameter.StorageType,
                BuiltInParameterType = parameter.Definition.ParameterType,
                UnitTypeByDisplayUnitType = parameter.Definition.UnitType,
                Source = parameter.IsInstance
                    ? (isShared ? ParameterSource.InstanceShared : ParameterSource.Instance)
                    : (isShared ? ParameterSource.TypeShared : ParameterSource.Type),
            };
        }

        /// <summary>
        /// The parameters of the family itself (not of its types).
        /// </summary>
        private static List<ParameterData> ReadFamilyElementParameters(Document doc)
        {
            return doc.OwnerFamily.Parameters.Cast<Parameter>()
                .Select(p => new ParameterData(p.Definition.Name, p.AsValueString(), false, p.StorageType == StorageType.Double)
                {
                    BuiltInParam = p.Definition.BuiltInParameter,
                    BuiltInStorageType = p.StorageType,
                    isReadOnly = p.IsReadOnly,
                    IsFamilyParameter = true,
                    Source = ParameterSource.Family,
                })
                .ToList();
        }

        /// <summary>
        /// The PNG of the family's view, and the DWFX of it when create3DDwf.
        /// </summary>
        private void CreatePreviews(Document doc, oFamily family, bool create3DDwf)
        {
            string folder = string.IsNullOrEmpty(PngDwfxLocation) ? Path.GetDirectoryName(family.Path) : PngDwfxLocation;
            Directory.CreateDirectory(folder);
            string fileName = Path.GetFileName(family.Path);
            family.PNGPath = Path.Combine(folder, fileName + ".png");
            doc.ExportImage(new ImageExportOptions
            {
                ExportRange = ExportRange.CurrentView,
                FilePath = family.PNGPath,
                HLRandWFViewsFileType = ImageFileType.PNG,
                PixelSize = 128,
                ZoomType = ZoomFitType.FitToPage,
            });
            if (create3DDwf)
            {
                CommonFunctions.CommonFunctions.ExportDWFXFileForFamily(family, doc, null, family.Path, fileName, folder, Count, string.Empty);
            }
        }
    }
}
