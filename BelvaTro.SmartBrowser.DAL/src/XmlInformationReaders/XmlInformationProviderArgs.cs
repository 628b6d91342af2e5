/*
 * Carries the input for providing XmlInformation, which is either a file path or an already built
 * XmlInformation, together with the form state and repository mode.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlInformationReaders
{
    using BraveNo.Global;
    using BraveNo.Repository.Repositories;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    public class XmlInformationProviderArgs
    {
        public string Path { get; private set; }
        public XmlInformation XmlInfo { get; set; }
        public RepositoryMode Mode { get; private set; }
        public FormState UiMode { get; private set; } = FormState.ReadOnly;
        /// <summary>
        /// Sets only Path, leaving XmlInfo null.
        /// </summary>
        public XmlInformationProviderArgs(string path, FormState uiMode, RepositoryMode repositoryMode)
        {
            this.Path = path;
            this.UiMode = uiMode;
            this.Mode = repositoryMode;
        }
        /// <summary>
        /// Sets only XmlInfo, leaving Path null.
        /// </summary>
        public XmlInformationProviderArgs(XmlInformation xmlInfo, FormState uiMode, RepositoryMode repositoryMode)
        {
            this.XmlInfo = xmlInfo;
            this.UiMode = uiMode;
            this.Mode = repositoryMode;
        }
    }
}
