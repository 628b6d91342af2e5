namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    /// <summary>
    /// Interface for redout of categories of the family library.
    /// </summary>
    public interface ILibraryCategoriesProvider
    {
        /// <summary>
        /// The collect categories.
        /// </summary>
        /// <param name="lib">
        /// The lib.
        /// </param>
        /// <returns>
        /// The <see cref="HashSet"/>.
        /// </returns>
        Task<HashSet<CategoryNameAndId>> CollectCategories(Families lib);
    }
}
