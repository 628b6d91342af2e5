/*
 * Holds one ExtendOpeningSettings object for a settings panel to bind to. The constructor keeps
 * the caller's instance rather than a copy, so edits made through bindings change the object that
 * the main settings view model later reads back and saves.
 */
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;
/// <summary>
/// ViewModel for handling extended opening settings.
/// </summary>
public class OpeningBottomOffsetViewModel : ViewModelBase
{
    public DocumentContainer DocH { get; set; }


    public ExtendOpeningSettings ExtendOpeningSettings
    {
        get => _extendOpeningSettings;
        set => SetProperty(ref _extendOpeningSettings, value);
    }


    /// <summary>
    /// The empty default is replaced by the constructor's argument.
    /// </summary>
    private ExtendOpeningSettings _extendOpeningSettings = new();

    public OpeningBottomOffsetViewModel(DocumentContainer docH, ExtendOpeningSettings extendOpeningSettings)
    {
        ExtendOpeningSettings = extendOpeningSettings;
    }
}
