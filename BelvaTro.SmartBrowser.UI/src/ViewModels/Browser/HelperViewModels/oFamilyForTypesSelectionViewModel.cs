/*
 * Wraps one family for a type-selection list, building one selection view model per family type
 * and keeping AllSelected in two-way sync with the single selections. Setting AllSelected pushes
 * the value down to every type, while a property change on any type recomputes AllSelected from
 * all of them. The _executeSelection flag stops that recomputed value from being pushed back down
 * to the types.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BraveNo.CollectionExtensions;
using BraveNo.Revit.WPFStyles.Base;
using BraveNo.Revit.WPFStyles.Collections;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels
{
    public class oFamilyForTypesSelectionViewModel : BindableBase
    {
        #region Fields
        private oFamily _family;
        private bool _isSelected;
        private bool _allSelected;
        private TrulyObservableCollection<oTypeSelectionViewModel> _familyTypes;

        /// <summary>
        /// True lets the AllSelected setter copy its value to every type; cleared only while
        /// AllSelected is being recomputed from the types.
        /// </summary>
        private bool _executeSelection = true;

        #endregion

        #region Properties

        public oFamily Family
        {
            get { return _family; }

        }

        public string Name
        {
            get { return _family?.FamilyName; }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool AllSelected
        {
            get { return _allSelected; }
            set
            {
                SetProperty(ref _allSelected, value);
                // Without this guard, unchecking one of three checked types would recompute
                // AllSelected as false and then uncheck the other two as well.
                if (_executeSelection)
                    FamilyTypes.ForEachExt(x => x.IsSelected = value);
            }
        }

        public TrulyObservableCollection<oTypeSelectionViewModel> FamilyTypes
        {
            get { return _familyTypes; }
            set { SetProperty(ref _familyTypes, value); }
        }

        #endregion

        public oFamilyForTypesSelectionViewModel(oFamily family)
        {
            // An exception here, for example from a null family or a null Types list, is swallowed
            // and leaves FamilyTypes unset.
            try
            {
                _family = family;
                List<oTypeSelectionViewModel> converted = new List<oTypeSelectionViewModel>();
                _family.Types.ForEach(t =>
                {
                    // Each type's Family is set back to the owning family before it is wrapped, so
                    // the shared type objects themselves are changed.
                    t.Family = family;
                    converted.Add(new oTypeSelectionViewModel(t));
                });

                FamilyTypes = new TrulyObservableCollection<oTypeSelectionViewModel>(converted);
                FamilyTypes.ItemPropertyChanged += FamilyTypesOnItemPropertyChanged;
            }
            catch
            {
                //ignore
            }
        }

        private void FamilyTypesOnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _executeSelection = false;
            // The handler does not check e.PropertyName, so AllSelected is recomputed on any item
            // change the collection reports; All gives true for an empty list.
            AllSelected = FamilyTypes.All(x => x.IsSelected);
            _executeSelection = true;
        }
    }
}
