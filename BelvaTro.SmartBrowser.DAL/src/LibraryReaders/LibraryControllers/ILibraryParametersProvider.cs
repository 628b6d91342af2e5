namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.LibraryControllers
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    /// <summary>
    /// Interface for redout of parameters of the FamiliesLibrary.
    /// </summary>
    public interface ILibraryParametersProvider
    {
        /// <summary>
        /// Redout of parameters of the FamiliesLibrary.
        /// </summary>
        /// <param name="lib">
        /// The FamiliesLibrary.
        /// </param>
        /// <returns>
        /// The <see cref="HashSet"/>.
        /// </returns>
        Task<HashSet<ParameterData>> CollectLibraryParameters(Families lib);

        /// <summary>
        /// Redout of parameters of the FamiliesLibrary.
        /// </summary>
        /// <param name="families">
        /// The FamiliesLibrary.
        /// </param>
        /// <returns>
        /// The <see cref="HashSet"/>.
        /// </returns>
        Task<HashSet<ParameterData>> CollectLibraryParameters(List<oFamily> families);
    }
}
