namespace BelvaTro.SmartBrowser.DAL.FamilyManagers
{
    using System.Threading.Tasks;

    using BraveNo.Repository.Repositories.Interfaces;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    /// <summary>
    /// The ILibraryElementsNumberer interface.
    /// </summary>
    public interface ILibraryElementsNumberer
    {
        /// <summary>
        /// The renumber library elements.
        /// </summary>
        /// <param name="libRepository">
        /// The lib repository.
        /// </param>
        /// <param name="lib">
        /// The lib.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        bool RenumberLibraryElements(IRepository<Families> libRepository, Families lib);
    }

    /// <summary>
    /// The ILibraryElementsNumbererAsync interface.
    /// </summary>
    public interface ILibraryElementsNumbererAsync
    {
        /// <summary>
        /// The renumber library elements.
        /// </summary>
        /// <param name="libRepository">
        /// The lib repository.
        /// </param>
        /// <param name="lib">
        /// The lib.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        Task<bool> RenumberLibraryElements(IRepository<Families> libRepository, Families lib);
    }
}
