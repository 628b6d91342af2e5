/*
 * Shows the library information dialog for an XML library and returns the edited information when
 * the user confirms. Provide uses args.XmlInfo directly when it is supplied; otherwise it reads
 * the "XmlInformation" section of the file at args.Path, with a default factory and the mode from
 * args. The resulting repository and form state go to a new view model inside a modal view. On
 * acceptance it returns that view model's model, and otherwise null.
 */
using BraveNo.Global;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.DAL.XmlInformationReaders;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BelvaTro.SmartBrowser.UI.ViewModels.LibraryInformation;
using BelvaTro.SmartBrowser.UI.Views.LibraryInformation;
using BraveNo.CommonControls.UI.DialogService;
using BraveNo.Common.ValueProviders.Interfaces;
using BelvaTro.SmartBrowser.Common;
using BelvaTro.SmartBrowser.BusinessLogic.SmartBrowserViewModelsProviders;
using BraveNo.Common.Excecutors.Interfaces;
using BraveNo.Revit.WPFStyles.WraperBase;

namespace BelvaTro.SmartBrowser.BusinessLogic.XmlInformationProviders
{
    public class XmlInformationProvider : IXmlInformationProvider
    {
        #region Public Methods

        public XmlInformation Provide(XmlInformationProviderArgs args)
        {
            // The starting form state comes from args, and only the file-based branch can lower
            // it.
            FormState state = args.UiMode;

            IRepository<XmlInformation> tInformations = null;
            // Supplied in-memory information takes priority: args.Path and args.Mode are then not
            // used, and the form state stays as given.
            if (args.XmlInfo != null)
            {
                tInformations = new RepositoryAsSimpleProvider<XmlInformation>(args.XmlInfo);
            }
            else
            {
                tInformations = new XmlFileRepository<XmlInformation>(
                    args.Path,
                    new XmlPartialReader<XmlInformation>(
                    args.Path, "XmlInformation"
                    ),
                    new XmlInformationDefaultFactory())
                {
                    Mode = args.Mode
                };
                // An empty file section forces the dialog to open read-only, whatever args.UiMode
                // requested.
                if (tInformations.Load().IsEmpty())
                {
                    state = FormState.ReadOnly;
                }
            }

            FileInformationView tView = new FileInformationView(
                new FileInformationViewModel(
                    new MessageDialogService(),
                    tInformations,
                    state
                    )
                );
            // ShowDialog returns a nullable bool, so a cancel and a close without a result (null)
            // both count as false and yield null.
            if (tView.ShowDialog().GetValueOrDefault())
            {
                // Relies on the view's DataContext still being the view model passed to it above.
                FileInformationViewModel tVM = tView.DataContext as FileInformationViewModel;
                return tVM.FileInformation.Model;
            }
            return null;
        }

        #endregion
    }
}
