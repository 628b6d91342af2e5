/*
 * Removes materials, fill patterns, line patterns and subcategories from a Revit family document:
 * either every item of each chosen kind or, when DeleteUnusedItems is set, only the items that no
 * element refers to. CleanFamily first settles which document to work on and may clear a read-only
 * file flag. It then has UsedElementsIdsExtraction fill lookups of referenced items before it
 * starts its transaction. UsedElementsIdsExtraction walks every non-type element and passes each
 * one to UsedSubcategoriesExtraction, which may open nested families to collect subcategory names.
 * The deletion loops test each candidate against those lookups by integer id, or by name for
 * subcategories used inside nested families.
 */
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BraveNo.ElementUtils;
using BelvaTro.Revit.SmartBrowser.XMLDataClases;
using BraveNo.Utilities;

/// <summary>
/// Holds no state of its own. Every lookup is a local of CleanFamily that is passed to the static
/// helpers, which fill it in place.
/// </summary>
public class FamilyCleaner
{
    /// <summary>
    /// Materials, FillPatterns, LinePatterns and SubCategories in cleanSettings choose which kinds
    /// are processed, and DeleteUnusedItems narrows each kind to unreferenced items. When close is
    /// false, the document is handed back with its changes committed in memory but not saved.
    /// </summary>
    public void CleanFamily(UIApplication uiApp, Document familyDocument, string familyPath, PurgeSettingsXML cleanSettings, bool close)
    {
        Document familyDoc = familyDocument;
        try
        {
            // A non-null familyDocument is used even when familyPath is also given. In that case
            // the path only decides whether the read-only check below runs.
            if (familyDoc == null)
            {
                if (!string.IsNullOrEmpty(familyPath))
                {
                    familyDoc = uiApp.Application.OpenDocumentFile(familyPath);
                }
                else
                {
                    // With neither a document nor a path, the active document is taken. The family
                    // check below rejects it if it is not a family.
                    familyDoc = uiApp.ActiveUIDocument.Document;
                }
            }
        }
        catch
        {
            // Any failure while opening the file or reading the active document ends the method
            // with no message and no change.
            return;
        }

        // A document that is not a family gets an informational message and is left unchanged.
        if (!familyDoc.IsFamilyDocument)
        {
            System.Windows.Forms.MessageBox.Show(Localization.GetString("message002"), BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
        }

        try
        {
            // The read-only check runs only when a path was passed, and it inspects the document's
            // own PathName rather than familyPath.
            if (!string.IsNullOrEmpty(familyPath))
            {
                if (InputOutputUtilities.FileExists(familyDoc.PathName))
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(familyDoc.PathName);
                    if (fileInfo.IsReadOnly)
                    {
                        try
                        {
                            fileInfo.IsReadOnly = false;
                        }
                        catch
                        {
                            // If the read-only flag cannot be cleared, the document is closed
                            // without saving and no cleaning happens. Any other failure in this
                            // block is ignored and cleaning goes on.
                            familyDoc.Close(false);
                            return;
                        }
                    }
                }
            }
        }
        catch
        {
        }

        // One outer transaction wraps every deletion, so an unexpected failure below rolls back
        // all changes at once. It starts after the in-use lookups are filled, because a nested
        // family cannot be opened for editing while a transaction is open.
        Transaction trans = new Transaction(familyDoc);

        try
        {
            Ac.ProgressBar.Progress.Show(Localization.GetString("messageBoxCaptionSmartBrowser"), true);
            Ac.ProgressBar.Progress.ProgressMargue();
            Ac.ProgressBar.Progress.SetComment(Localization.GetString("messagePurgeProgress"));

            // Lookups of items found in use, keyed by ElementId.IntegerValue. The deletion loops
            // read only their keys.
            Dictionary<int, Material> materialsId = new Dictionary<int, Material>();
            Dictionary<int, Element> fillPatterns = new Dictionary<int, Element>();
            Dictionary<int, Element> linePatterns = new Dictionary<int, Element>();
            Dictionary<int, string> categoryElements = new Dictionary<int, string>();
            // Holds names rather than ids because these come from nested family documents, whose
            // ids mean nothing in this document.
            HashSet<string> categoryElementsFromInst = new HashSet<string>();

            // The lookups are filled only when they will be read. With DeleteUnusedItems off,
            // every loop below ignores them.
            if (cleanSettings.DeleteUnusedItems)
            {
                try
                {
                    UsedElementsIdsExtraction(cleanSettings, familyDoc, materialsId, fillPatterns, linePatterns, 
                        categoryElements, categoryElementsFromInst);
                }
                catch
                {
                    // A failed scan may leave the lookups partly filled, so they are replaced with
                    // empty ones. In that case no item counts as used.
                    materialsId = new Dictionary<int, Material>();
                    fillPatterns = new Dictionary<int, Element>();
                    linePatterns = new Dictionary<int, Element>();
                    categoryElements = new Dictionary<int, string>();
                    categoryElementsFromInst = new HashSet<string>();
                }
            }
            trans.Start(BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName());

            if (cleanSettings.Materials)
            {
                ElementSet materialsToDelete = new ElementSet();
                foreach (Material material in new FilteredElementCollector(familyDoc).
                    OfCategory(BuiltInCategory.OST_Materials).OfClass(typeof(Material)).ToElements().ToList())
                {
                    if (material != null)
                    {
                        if (material.Id != null)
                        {
                            // Each candidate gets its own SubTransaction, so a deletion that
                            // throws is undone alone and the loop moves on while the outer
                            // transaction stays open.
                            SubTransaction tra1 = new SubTransaction(familyDoc);
                            tra1.Start();
                            bool elementDelete = true;
                            try
                            {
                                if (cleanSettings.DeleteUnusedItems)
                                {
                                    // Example: with DeleteUnusedItems on, a material whose id 350
                                    // was recorded from some element is kept, while an unrecorded
                                    // material goes to DocumentUtils.DeleteElement. With the
                                    // switch off, every material goes there.
                                    if (materialsId.ContainsKey(material.Id.IntegerValue))
                                    {
                                        elementDelete = false;
                                    }
                                }
                                if (elementDelete)
                                {
                                    DocumentUtils.DeleteElement(familyDoc, material.Id);
                                }
                                tra1.Commit();
                            }
                            catch
                            {
                                if (tra1.GetStatus() == TransactionStatus.Started)
                                {
                                    // Rolling back undoes only this candidate's change. Items
                                    // handled earlier stay deleted inside the outer transaction.
                                    tra1.RollBack();
                                }
                            }
                        }
                    }
                }
            }

            // Follows the same per-item pattern as materials, checked against fillPatterns, which
            // holds the ids read from fillCPar and fillFPar.
            if (cleanSettings.FillPatterns)
            {
                ElementSet fillPatternsToDelete = new ElementSet();
                foreach (Element pattern in new FilteredElementCollector(familyDoc).OfClass(typeof(FillPatternElement)).ToElements())
                {
                    SubTransaction tra1 = new SubTransaction(familyDoc);
                    tra1.Start();
                    bool elementDelete = true;
                    try
                    {
                        if (cleanSettings.DeleteUnusedItems)
                        {
                            if (fillPatterns.ContainsKey(pattern.Id.IntegerValue))
                            {
                                elementDelete = false;
                            }
                        }
                        if (elementDelete)
                        {
                            DocumentUtils.DeleteElement(familyDoc, pattern.Id);
                        }
                        tra1.Commit();
                    }
                    catch
                    {
                        if (tra1.GetStatus() == TransactionStatus.Started)
                        {
                            tra1.RollBack();
                        }
                    }
                }
            }

            // Follows the same per-item pattern, checked against linePatterns, which is filled
            // from ctLinePar and drLinePar.
            if (cleanSettings.LinePatterns)
            {
                ElementSet elementsToDelete = new ElementSet();
                foreach (Element pattern in new FilteredElementCollector(familyDoc).OfClass(typeof(LinePatternElement)).ToElements())
                {
                    SubTransaction tra1 = new SubTransaction(familyDoc);
                    tra1.Start();
                    bool elementDelete = true;
                    try
                    {
                        if (cleanSettings.DeleteUnusedItems)
                        {
                            if (linePatterns.ContainsKey(pattern.Id.IntegerValue))
                            {
                                elementDelete = false;
                            }
                        }
                        if (elementDelete)
                        {
                            DocumentUtils.DeleteElement(familyDoc, pattern.Id);
                        }
                        tra1.Commit();
                    }
                    catch
                    {
                        if (tra1.GetStatus() == TransactionStatus.Started)
                        {
                            tra1.RollBack();
                        }
                    }
                }
            }

            if (cleanSettings.SubCategories)
            {
                List<ElementId> linesSubCategories = new List<ElementId>();
                // Walks every category in the document settings and each of its subcategories,
                // deciding for each subcategory on its own.
                foreach (Category cats in familyDoc.Settings.Categories)
                {

                    foreach (Category subCat in cats.SubCategories)
                    {
                        bool subElementDelete = true;
                        SubTransaction tra1 = new SubTransaction(familyDoc);
                        tra1.Start();
                        try
                        {
                            if (cleanSettings.DeleteUnusedItems)
                            {
                                // Example: a subcategory with id 2001 whose name was seen inside a
                                // nested family is kept even though no element here points at
                                // 2001. A subcategory matching neither lookup is passed to
                                // DocumentUtils.DeleteElement.
                                if (categoryElements.ContainsKey(subCat.Id.IntegerValue) ||
                                        categoryElementsFromInst.Contains(subCat.Name))
                                {
                                    subElementDelete = false;
                                }
                            }

                            if (subElementDelete)
                            {
                                DocumentUtils.DeleteElement(familyDoc, subCat.Id);
                            }
                            tra1.Commit();
                        }
                        catch
                        {
                            if (tra1.GetStatus() == TransactionStatus.Started)
                            {
                                tra1.RollBack();
                            }
                        }
                    }
                }
            }

            Ac.ProgressBar.Progress.Hide();
            trans.Commit();
            if (close)
            {
                // Save and Close run after the commit but inside the same try. A failure there
                // shows the same message as a failed clean, while the committed deletions remain.
                familyDoc.Save();
                familyDoc.Close(false);
            }
        }
        catch (Exception e)
        {
            if (Ac.ProgressBar.Progress.IsShown)
            {
                Ac.ProgressBar.Progress.Hide(true);
            }
            // The exception's own message is appended to the localized text.
            System.Windows.Forms.MessageBox.Show(Localization.GetString("messageCleanFamilyFail") + e.Message,
                BraveNo.Utilities.AppDomainUtils.ConfigAppDomain.GetComponentDisplayName(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Only a started transaction is rolled back; one already committed keeps its
            // deletions when the save or close after it fails.
            if (trans.GetStatus() == TransactionStatus.Started)
            {
                trans.RollBack();
            }
        }
    }

    /// <summary>
    /// Fills the four lookups from every non-type element in the family document. For each element
    /// it collects subcategory data, resolves the element's type, reads the parameters held in
    /// fillFPar, fillBPar, fillCPar, drLinePar and ctLinePar, and records each id that resolves to
    /// an element. Duplicates are skipped with ContainsKey because Dictionary.Add throws on an
    /// existing key, which would end that block through its catch. The per-element catch keeps one
    /// bad element from stopping the scan.
    /// </summary>
    private static void UsedElementsIdsExtraction(PurgeSettingsXML cleanSettings, Document FamilyDocument,
        Dictionary<int, Material> materialsId, Dictionary<int, Element> fillPatterns, Dictionary<int, Element> linePatterns,
        Dictionary<int, string> categoryElements, HashSet<string> categoryElementsFromInst)
    {
        foreach (Element e in new FilteredElementCollector(FamilyDocument)
        .WhereElementIsNotElementType().ToElements())
        {
            if (e != null)
            {
                try
                {
                    // Subcategory collection comes first and handles its own exceptions, so the
                    // pattern and material checks below still run for this element.
                    UsedSubcategoriesExtraction(cleanSettings, FamilyDocument, categoryElements, categoryElementsFromInst, e);

                    Element objectType = null;
                    try
                    {
                        // An element with no type, or one whose type lookup throws, leaves
                        // objectType null, and the type fallback below is then skipped.
                        objectType = CollectorUtils.GetObjectType(e);
                    }
                    catch
                    {
                        objectType = null;
                    }
                    Parameter fillFPar = ParameterUtils.GetParameter(e, (BuiltInParameter)(-1002105));
                    Parameter fillBPar = ParameterUtils.GetParameter(e, (BuiltInParameter)(-1002107));
                    Parameter fillCPar = ParameterUtils.GetParameter(e, (BuiltInParameter)(-1002106));
                    Parameter drLinePar = ParameterUtils.GetParameter(e, (BuiltInParameter)(-1006305));
                    Parameter ctLinePar = ParameterUtils.GetParameter(e, (BuiltInParameter)(-1002101));

                    LinePattern line = null;
                    if (!(e is LinePatternElement))
                    {
                        line = LinePatternElement.GetLinePattern(FamilyDocument, e.Id);
                        if ((line == null)&&(objectType!=null))
                        {
                            line = LinePatternElement.GetLinePattern(FamilyDocument, objectType.Id);
                        }
                        if ((line == null) && (e != null) && (e.Category != null))
                        {
                            line = LinePatternElement.GetLinePattern(FamilyDocument, e.Category.Id);
                        }
                    }

                    // When the element itself has no fillCPar, four parameters are read again from
                    // its type, replacing even values the element had. fillBPar is still taken
                    // only from the element.
                    if (fillCPar == null)
                    {
                        try
                        {
                            if (objectType != null)
                            {
                                fillCPar = ParameterUtils.GetParameter(objectType, (BuiltInParameter)(-1002106));
                                fillFPar = ParameterUtils.GetParameter(objectType, (BuiltInParameter)(-1002105));
                                drLinePar = ParameterUtils.GetParameter(objectType, (BuiltInParameter)(-1006305));
                                ctLinePar = ParameterUtils.GetParameter(objectType, (BuiltInParameter)(-1002101));
                            }
                        }
                        catch
                        { 
                        }
                    }

                    if (fillCPar != null)
                    {
                        try
                        {
                            ElementId fillCut = fillCPar.AsElementId();
                            if (fillCut != null)
                            {
                                if (fillCut != null)
                                {
                                    // An id is recorded only when CollectorUtils.GetElement
                                    // resolves it, so an id that resolves to no element adds
                                    // nothing.
                                    var elem = CollectorUtils.GetElement(FamilyDocument, fillCut);
                                    if (elem != null && !fillPatterns.ContainsKey(fillCut.IntegerValue))
                                    {
                                        fillPatterns.Add(fillCut.IntegerValue, elem);
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }

                    if (fillFPar != null)
                    {
                        try
                        {
                            ElementId fillF = fillFPar.AsElementId();
                            if (fillF != null)
                            {
                                var elem = CollectorUtils.GetElement(FamilyDocument, fillF);
                                if (elem != null && !fillPatterns.ContainsKey(fillF.IntegerValue))
                                {
                                    fillPatterns.Add(fillF.IntegerValue, elem);
                                }
                            }
                        }
                        catch
                        { }
                    }

                    if (ctLinePar != null)
                    {
                        try
                        {
                            ElementId lineCt = ctLinePar.AsElementId();
                            // Here the duplicate check comes before the element lookup, whereas
                            // the fill pattern ids are resolved first. Either way each id is
                            // stored once.
                            if (lineCt != null && !linePatterns.ContainsKey(lineCt.IntegerValue))
                            {
                                var elem = CollectorUtils.GetElement(FamilyDocument, lineCt);
                                if (elem != null)
                                {
                                    linePatterns.Add(lineCt.IntegerValue, elem);
                                }
                            }
                        }
                        catch
                        { }
                    }

                    if (drLinePar != null)
                    {
                        try
                        {
                            ElementId lineDr = drLinePar.AsElementId();
                            if (lineDr != null && !linePatterns.ContainsKey(lineDr.IntegerValue))
                            {
                                var elem = CollectorUtils.GetElement(FamilyDocument, lineDr);
                                if (elem != null)
                                {
                                    linePatterns.Add(lineDr.IntegerValue, elem);
                                }
                            }
                        }
                        catch
                        { }
                    }

                    // All materials returned for the element are recorded. A null list or an empty
                    // one adds nothing.
                    List<Material> materialsUsed = CollectorUtils.GetMaterials(e);
                    if (e != null && materialsUsed != null && materialsUsed.Count > 0)
                    {
                        try
                        {
                            foreach (Material matt in materialsUsed)
                            {
                                if (matt != null && matt.Id != null && !materialsId.ContainsKey(matt.Id.IntegerValue))
                                {
                                    materialsId.Add(matt.Id.IntegerValue, matt);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (fillBPar != null)
                    {
                        try
                        {
                            ElementId BM = fillBPar.AsElementId();
                            if (BM != null)
                            {
                                var elem = CollectorUtils.GetElement(FamilyDocument, BM);
                                if (elem != null && !materialsId.ContainsKey(BM.IntegerValue))
                                {
                                    // The target of fillBPar is stored under its id even when it
                                    // is not a Material, because the as-cast then gives a null
                                    // value. CleanFamily reads only the key, so the id still
                                    // counts as used.
                                    materialsId.Add(BM.IntegerValue, elem as Material);
                                }
                            }
                        }
                        catch
                        { }
                    }
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Records subcategories in use in two independent steps, each doing nothing unless
    /// SubCategories and DeleteUnusedItems are both set. The first collects names from inside the
    /// family of a FamilyInstance. The second records the id and name of the subcategory read from
    /// the element itself. A failure in the first step does not stop the second.
    /// </summary>
    private static void UsedSubcategoriesExtraction(PurgeSettingsXML cleanSettings, Document FamilyDocument, Dictionary<int, string> categoryElements, HashSet<string> categoryElementsFromInst, Element e)
    {
        try
        {
            if ((e is FamilyInstance) && (cleanSettings.SubCategories) && (cleanSettings.DeleteUnusedItems))
            {
                Family fam = (e as FamilyInstance).Symbol.Family;
                // Only editable families are opened. Each FamilyInstance triggers its own
                // EditFamily, so a family placed three times is opened and scanned three times.
                if (fam.IsEditable)
                {
                    //и открываем его.
                    Document tmp = FamilyDocument.EditFamily(fam);

                    // Only the nested family's own elements are read; families nested inside it
                    // are not opened.
                    foreach (Element em in new FilteredElementCollector(tmp).WhereElementIsNotElementType().ToElements())
                    {
                        if (em != null)
                        {
                            try
                            {
                                // The same raw BuiltInParameter value is read here and in the
                                // second step. Only values stored as an ElementId are followed.
                                Parameter par = ParameterUtils.GetParameter(em, (BuiltInParameter)(-1006200));
                                if (par != null)
                                {
                                    if (par.StorageType == StorageType.ElementId)
                                    {
                                        ElementId elemId1 = par.AsElementId();
                                        if (elemId1 != null)
                                        {
                                            Element elemSubCat = CollectorUtils.GetElement(tmp, elemId1);
                                            if (elemSubCat != null)
                                            {
                                                if (!categoryElementsFromInst.Contains(elemSubCat.Name))
                                                    categoryElementsFromInst.Add(elemSubCat.Name);
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    // The nested document is only read here, so it is closed without saving.
                    tmp.Close(false);
                }
            }
        }
        catch { }

        try
        {
            // This step runs for every element passed in, whether or not it is a FamilyInstance.
            if ((cleanSettings.SubCategories) && (cleanSettings.DeleteUnusedItems))
            {
                Parameter par = ParameterUtils.GetParameter(e, (BuiltInParameter)(-1006200));
                if (par != null)
                {
                    if (par.StorageType == StorageType.ElementId)
                    {
                        ElementId elemId = par.AsElementId();
                        if (elemId != null)
                        {
                            // Example: two elements pointing at subcategory id 2001 produce a
                            // single entry, 2001 with its name. The second is skipped before any
                            // element lookup.
                            if (!categoryElements.ContainsKey(elemId.IntegerValue))
                            {
                                Element elemSubCat = CollectorUtils.GetElement(FamilyDocument, elemId);
                                if (elemSubCat != null)
                                {
                                    if (!categoryElements.ContainsKey(elemId.IntegerValue))
                                        categoryElements.Add(elemId.IntegerValue, elemSubCat.Name);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch { }
    }
}
