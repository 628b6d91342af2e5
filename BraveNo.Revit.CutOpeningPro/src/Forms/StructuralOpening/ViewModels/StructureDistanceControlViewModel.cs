/*
 * Holds the insertion settings for one panel of the settings window. The constructor keeps the
 * given document container and the caller's InsertOpeningsSettings instance, and caches the
 * container's Doc at construction time.
 */
using Autodesk.Revit.DB;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.ElementExtentions;
using BraveNo.Common;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;
public class StructureDistanceControlViewModel : ViewModelBase
{

    public Document Doc { get; set; }

    public DocumentContainer DocH { get; set; }


    public InsertOpeningsSettings InsertionSettings
    {
        get => _insertionSettings;
        set => SetProperty(ref _insertionSettings, value);
    }

    /// <summary>
    /// The constructor replaces this default instance.
    /// </summary>
    private InsertOpeningsSettings _insertionSettings = new();

    public StructureDistanceControlViewModel(DocumentContainer docH, InsertOpeningsSettings insertionSettings)
    {
        DocH = docH;
        // Read once here, so it does not follow later changes to DocH.
        Doc = docH.Doc;
        InsertionSettings = insertionSettings;
    }
}
