/*
 * Pairs one family-library type with a selection flag for list binding; the name, family name and
 * family path are read from the wrapped type each time they are asked for.
 */
using BraveNo.Revit.WPFStyles.Base;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels
{
    public class oTypeSelectionViewModel : BraveNo.Revit.WPFStyles.Base.BindableBase
    {
        oType _type;

        public oType Type
        {
            get
            {
                return _type;
            }
        }
        bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {

                // Goes through the base class's SetProperty instead of writing the field directly.
                SetProperty(ref _isSelected, value);
            }
        }

        public string Name
        {
            get
            {
                // Yields null, not an exception, when the wrapped type is null.
                return _type?.Name;
            }
        }
        public string FamilyName
        {
            get
            {
                return _type?.Family.FamilyName;
            }
        }
        public string FamilyPath
        {
            get
            {
                return _type?.Family.Path;
            }
        }

        /// <summary>
        /// The wrapped type is set only here and never replaced.
        /// </summary>
        public oTypeSelectionViewModel(oType type)
        {
            _type = type;
        }

    }

}
