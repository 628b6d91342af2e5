using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Dto;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Revit.WPFStyles.Base;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering {
    /// <summary>
    /// A tree level the user can choose: its name, its factory and whether it is used.
    /// </summary>
    public class FilterFactoryDisplayModel : BindableBase {
        private bool _use;

        public FilterFactoryDisplayModel(string guid, string name, IFilterFactory<oFamily> factory, FilterSource source) {
            GUID = guid;
            Name = name;
            Factory = factory;
            Source = source;
        }

        public string GUID { get; }

        public string Name { get; }

        public IFilterFactory<oFamily> Factory { get; }

        public FilterSource Source { get; }

        public bool Use {
            get => _use;
            set => SetProperty(ref _use, value);
        }

        public override string ToString() {
            return Name;
        }
    }
}
