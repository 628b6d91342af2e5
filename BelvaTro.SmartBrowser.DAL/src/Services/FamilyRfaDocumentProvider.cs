/*
 * Opens a family .rfa file through the Revit application held by the DocumentContainer and wraps
 * the outcome in a result object. When a .txt file of the same name sits next to the .rfa, the
 * family is opened through FamilyUtility instead. If the family's category passes the type-catalog
 * check, its parameter and type names are also read from that .txt. Any exception becomes a result
 * that carries only the exception message, while a null document with no exception yields a null
 * result.
 */
namespace BelvaTro.SmartBrowser.DAL.Services
{
    using BraveNo.ElementExtentions;
    using BraveNo.ElementUtils.TypeCatalogUtilities;
    using BelvaTro.Revit.SmartBrowser.LoggerUtilities;
    using BelvaTro.Revit.SmartBrowser.ParameterUtils;
    using BraveNo.Utilities;
    using System;
    using BelvaTro.SmartBrowser.Mui;

    /// <summary>
    /// On success Doc is set and TypeCatalogInfo may still be null; on failure only ErrorMessage is
    /// set.
    /// </summary>
    public class FamilyRfaDocumentProviderResult
    {
        public Autodesk.Revit.DB.Document Doc { get; private set; }
        public TypeCatalogInfo TypeCatalogInfo { get; private set; }
        public string ErrorMessage { get; set; }
        public FamilyRfaDocumentProviderResult(Autodesk.Revit.DB.Document doc, TypeCatalogInfo typeCatalogInfo)
        {
            Doc = doc;
            TypeCatalogInfo = typeCatalogInfo;
        }
        public FamilyRfaDocumentProviderResult(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }

    public class FamilyRfaDocumentProvider
    {
        readonly DocumentContainer _docH;
        public FamilyRfaDocumentProvider(DocumentContainer docH)
        {
            this._docH = docH;
        }
        public FamilyRfaDocumentProviderResult Open(string path)
        {
            FamilyRfaDocumentProviderResult result = null;
            try
            {
                Autodesk.Revit.DB.Document doc = null;
                LoggingUtilities.WriteToLogFileMessage(SmartBrowserMui.GetString("messageOpeningFile", ""), path);
                TypeCatalogInfo catalogInfo = null;
                // Every ".rfa" in the path is replaced, e.g. C:\lib\door.rfa is checked as
                // C:\lib\door.txt.
                if (!InputOutputUtilities.FileExists(path.Replace(".rfa", ".txt")))
                {
                    doc = this._docH.UiApp.Application.OpenDocumentFile(path);
                }
                else
                {
                    FamilyUtility fu = new() { UIApp = this._docH.UiApp };
                    doc = fu.GetFamilyDocumentForFamilyWithTXT(path);
                    // OwnerFamily is read without a null check, so a null document here ends in
                    // the catch below.
                    if (FamilyUtility.CheckIfCategoryIsValidForTypeCatalogExport(doc.OwnerFamily.FamilyCategoryId))
                    {
                        catalogInfo = TypeCatalogInfo.ExtractParameterNamesAndTypeNamesFromTypeCatalogFile(path.Replace(".rfa", ".txt"));
                    }
                }
                if (doc != null)
                {
                    result = new(doc, catalogInfo);
                }
            }
            catch (Exception ex)
            {
                result = new(ex.Message);
            }
            return result;
        }
    }
}
