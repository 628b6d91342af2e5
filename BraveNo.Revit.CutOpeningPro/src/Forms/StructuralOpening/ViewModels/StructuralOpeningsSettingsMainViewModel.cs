/*
 * Drives the structural-opening settings window. After construction it builds the OK and Close
 * commands. When the view reports it has loaded, it reads the stored settings and hands each of
 * their three parts to its own child view model. On OK it reassembles those same parts into a new
 * settings object, saves it through the repository, and closes with a true result. Close closes
 * with a false result and saves nothing.
 */
using System.Linq;
using BraveNo.ElementExtentions;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig;
using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.ViewModels;

/// <summary>
/// Main ViewModel for handling all settings related to structural openings.
/// </summary>
public class StructuralOpeningsSettingsMainViewModel : ViewModelBaseWithUIValidation
{
    private DocumentContainer _docH;
    private OpeningBottomOffsetViewModel _bottomOffsetViewModel;
    private OpeningJoinViewModel _joinViewModel;

    private StructureDistanceControlViewModel _distanceControlViewModel;
    /// <summary>
    /// The repository is the only source and sink for settings. It is read in LoadSettings and
    /// written in CollectAndSaveSettings.
    /// </summary>
    private IRepository<StructuralOpeningsSettings> SettingsRep { get; set; }

    public DocumentContainer DocH
    {
        get => _docH;
        set => SetProperty(ref _docH, value);
    }

    /// <summary>
    /// Both commands are assigned once in Initialize and exposed for binding.
    /// </summary>
    public RelayCommandWithRS OkCommand { get; private set; }
    public RelayCommandWithRS CloseCommand { get; private set; }

    public OpeningBottomOffsetViewModel BottomOffsetViewModel
    {
        get => _bottomOffsetViewModel; 
        set => SetProperty(ref _bottomOffsetViewModel, value);
    }

    public OpeningJoinViewModel JoinViewModel
    {
        get => _joinViewModel; 
        set => SetProperty(ref _joinViewModel, value);
    }

    public StructureDistanceControlViewModel DistanceControlViewModel
    {
        get => _distanceControlViewModel; 
        set => SetProperty(ref _distanceControlViewModel, value);
    }
    public StructuralOpeningsSettingsMainViewModel(DocumentContainer docH, IRepository<StructuralOpeningsSettings> settingsRep)
    {
        DocH = docH;
        this.SettingsRep = settingsRep;
        Initialize();
    }

    private void Initialize()
    {
        // OK gets a can-execute check so that it is disabled while validation errors exist. Close
        // has no check and is always available.
        OkCommand = new RelayCommandWithRS(ExecuteOkCommand, CanExecuteOkCommand);
        CloseCommand = new RelayCommandWithRS(ExecuteCloseCommand);
    }

    /// <summary>
    /// Loading is deferred to this point, so the three child view models stay null until the view
    /// has loaded.
    /// </summary>
    public override void ViewLoaded()
    {
        LoadSettings();
    }


    /// <summary>
    /// Loads Root settings.
    /// </summary>
    private void LoadSettings()
    {
        var settings = SettingsRep.Load();

        // Each child gets the loaded part itself, not a copy. Edits in the panels therefore mutate
        // these objects directly.
        BottomOffsetViewModel = new OpeningBottomOffsetViewModel(DocH, settings.ExpansionSettings);
        JoinViewModel = new OpeningJoinViewModel(DocH, settings.JoinerySettings);
        DistanceControlViewModel = new StructureDistanceControlViewModel(DocH, settings.InsertionSettings);
    }

    /// <summary>
    /// Returns true only when the base class's UI error collection is empty. For example, a single
    /// invalid input disables OK until it is corrected.
    /// </summary>
    private bool CanExecuteOkCommand(object obj)
    {
        return !this._uiErrors.Any();
    }

    /// <summary>
    /// Executes the OK command, updating settings and closing the view.
    /// </summary>
    /// <param name="obj">The parameter, not used in this implementation.</param>
    private void ExecuteOkCommand(object obj)
    {
        // Saving happens before the close request, so the settings are stored even though the
        // window closes right after.
        this.CollectAndSaveSettings();
        CloseView(true);
    }

    /// <summary>
    /// Collect setting properties and save settings.
    /// </summary>
    private void CollectAndSaveSettings()
    {
        // A new container is built from the child view models' current parts, which are the same
        // instances handed out in LoadSettings.
        var settings = new StructuralOpeningsSettings
        {
            ExpansionSettings = this.BottomOffsetViewModel.ExtendOpeningSettings,
            JoinerySettings = this.JoinViewModel.JoinerySettings,
            InsertionSettings = this.DistanceControlViewModel.InsertionSettings,
        };
        this.SettingsRep.Save(settings);
    }

    private void ExecuteCloseCommand(object obj)
    {
        // Passes false, which the view's handler assigns to DialogResult before closing the
        // window.
        CloseView(false);
    }

    
}
