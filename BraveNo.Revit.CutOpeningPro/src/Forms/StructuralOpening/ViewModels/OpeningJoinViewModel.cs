/*
 * Holds the join settings for one panel of the structural-opening settings window. It stores the
 * given document container and keeps the caller's JoinOpeningSettings instance, so bound edits
 * reach the object that is saved later.
 */
using BraveNo.ElementExtentions;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;

/// <summary>
/// ViewModel for handling opening join settings.
/// </summary>
public class OpeningJoinViewModel : ViewModelBase
{
    public DocumentContainer DocH { get; set; }

    public JoinOpeningSettings JoinerySettings
    {
        get => _joinerySettings; 
        set => SetProperty(ref _joinerySettings, value);
    }

    /// <summary>
    /// Overwritten by the constructor's argument.
    /// </summary>
    private JoinOpeningSettings _joinerySettings = new();

    public OpeningJoinViewModel(DocumentContainer docH, JoinOpeningSettings joinerySettings)
    {
        DocH = docH;
        JoinerySettings = joinerySettings;
    }
}
