/*
 * Combines the general options view model and the company library view model in one window,
 * passing load and close on to both.
 */
using BraveNo.Revit.WPFStyles.Base;

namespace BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel
{
    public class FullOptionsMainVM : ViewModelBase
    {
        public OptionsMainVM MainVm { get; private set; }
        public CompanyLibraryRepositoryVM CompanyVm { get; private set; }

        public RelayCommand CloseCommand { get; private set; }

        public FullOptionsMainVM(OptionsMainVM mainVm, CompanyLibraryRepositoryVM companyVm)
        {
            MainVm = mainVm;
            CompanyVm = companyVm;
            CloseCommand = new RelayCommand(ExecuteCloseCommand);
        }

        // OverRides
        public override void ViewLoaded()
        {
            MainVm.ViewLoaded();
            CompanyVm.ViewLoaded();
        }


        private void ExecuteCloseCommand(object obj)
        {
            // Both children save their state before the window closes with a true result;
            // CompanyVm saves the active library only if its file exists.
            MainVm.OnClose();
            CompanyVm.OnClose();
            CloseView(true);
        }
       
    }
}
