/*
 * View model for a dialog that picks family types to load. The constructor sorts the families by
 * name, and each family's types by name, then wraps each family in a selection view model inside
 * an observable collection. AllSelected pushes a check state down to every family and its types.
 * Item changes pull the state back up, and _executeSelection keeps that pull from pushing again.
 * Load is paired with a predicate that needs at least one selected type, and it closes the view
 * with true, while Cancel closes it with false.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BraveNo.CollectionExtensions;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.Collections;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels;
using BraveNo.Utilities;
using BraveNo.Utilities.Comparers;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.BrowserTreeOrganizer
{
    public class SelectTypesForLoadViewModel : ViewModelBase
    {
        #region Private Variables
        private IList<oFamily> _families;
        private bool _allSelected;
        /// <summary>
        /// Starts true and is cleared only while FamilyTypesOnItemPropertyChanged recomputes
        /// AllSelected, so that recomputation does not overwrite each item's own selection.
        /// </summary>
        private bool _executeSelection = true;
        private TrulyObservableCollection<oFamilyForTypesSelectionViewModel> _familyTypes;
        private oFamilyForTypesSelectionViewModel _selectedType;
        #endregion

        #region Properties
        public bool AllSelected
        {
            get { return _allSelected; }
            set
            {
                SetProperty(ref _allSelected, value);
                // Example: with three families, unchecking one makes the handler set AllSelected
                // to false with this flag off, so the other two stay checked.
                if (_executeSelection)
                {
                    FamilyTypes.ForEachExt(x =>
                    {
                        x.IsSelected = value;
                        x.FamilyTypes.ForEachExt(t => t.IsSelected = value);
                    });
                }
                    
            }
        }
        public TrulyObservableCollection<oFamilyForTypesSelectionViewModel> FamilyTypes
        {
            get { return _familyTypes; }
            set { SetProperty(ref _familyTypes, value); }
        }
        public oFamilyForTypesSelectionViewModel SelectedType
        {
            get { return _selectedType; }
            set
            {
                SetProperty(ref _selectedType, value);

            }
        }
        public RelayCommandWithRS LoadCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }


        #endregion
        #region Construktors
        public SelectTypesForLoadViewModel(IList<oFamily> families)
        {
            // When the list is empty, _families is left unassigned.
            if (!families.IsEmptyIList())
            {
                _families = families.OrderBy(x => x.FamilyName, new AlphanumComparatorFast<string>()).ToList();
                foreach (var family in _families)
                {
                    // A null Types list is skipped, because null?.Count > 1 is false, and lists
                    // with one entry need no sorting.
                    if(family.Types?.Count > 1)
                        family.Types = family.Types.OrderBy(x => x.Name, new AlphanumComparatorFast<string>()).ToList();
                }
                   
            }
            InitializeCommands();
            LoadTypes();
        }


        #endregion
        #region Methods
        private void LoadTypes()
        {
            try
            {
                var types = new List<oFamilyForTypesSelectionViewModel>();
                foreach (var family in _families)
                {
                    types.Add(new oFamilyForTypesSelectionViewModel(family));
                }

                FamilyTypes = new TrulyObservableCollection<oFamilyForTypesSelectionViewModel>(types);
                // Subscribed after the collection is assigned, so that the handler reads the new
                // collection.
                FamilyTypes.ItemPropertyChanged += FamilyTypesOnItemPropertyChanged;
            }
            catch
            {
            }
        }
        private void FamilyTypesOnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _executeSelection = false;
            // Checks only family-level IsSelected, not the individual types.
            AllSelected = FamilyTypes.All(x => x.IsSelected);
            _executeSelection = true;
        }
        private void InitializeCommands()
        {
            LoadCommand = new RelayCommandWithRS(ExecuteLoadCommand, IsAnySelected);
            CancelCommand = new RelayCommand(ExecuteCancelCommand);
        }
        private bool IsAnySelected(object obj)
        {
           // Enabled when any single type in any family is selected, and a null collection yields
           // false.
           return FamilyTypes != null && FamilyTypes.Any(x => x.FamilyTypes.Any(y => y.IsSelected));
        }

        private void ExecuteLoadCommand(object obj)
        {
            // The chosen selections stay readable in FamilyTypes after the view closes.
            CloseView(true);
        }

        private void ExecuteCancelCommand(object obj)
        {
            CloseView(false);
        }
        #endregion


    }
}
