 using BelvaTro.SmartBrowser.Models;

namespace BelvaTro.SmartBrowser.DAL.FamilyManagers
{
    using System.Collections.Generic;

    using BelvaTro.SmartBrowser.Models.BrowserSettings;
    using BelvaTro.SmartBrowser.Models.FamilyLibrary;

    /// <summary>
    /// Interface for opening/loading family.
    /// </summary>
    public interface IFamilyManager
    {
        /// <summary>
        /// Open family (create new document) in Revit.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        void Open(oFamily item);

        /// <summary>
        /// Load family into active Revit project.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        void Load(oFamily item);

        /// <summary>
        /// Load list of families into active Revit project.
        /// </summary>
        /// <param name="items">
        /// The items.
        /// </param>
        void Load(IEnumerable<oFamily> items);

        /// <summary>
        /// Load type into active Revit project.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        void LoadType(oFamily item, oType type);

        /// <summary>
        /// Load result of type into active Revit project.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="types">
        /// The types.
        /// </param>
        void LoadTypes(oFamily item, List<oType> types);

        /// <summary>
        /// Load list of type args, that contains families and types
        /// into active Revit project.
        /// </summary>
        /// <param name="typesArgs">
        /// The types args.
        /// </param>
        void LoadTypes(List<LoadTypesArgs> typesArgs);
    }

    /// <summary>
    /// The ModifyFamiliesInvoker interface.
    /// </summary>
    public interface IModifyFamiliesInvoker
    {
        /// <summary>
        /// The new job.
        /// </summary>
        /// <param name="libLocation">
        /// The lib location.
        /// </param>
        /// <param name="familiesRepository">
        /// The family repository.
        /// </param>
        /// <param name="families">
        /// The families.
        /// </param>
        void InvokeNewJob(LibraryLocation libLocation, Families familiesRepository, IEnumerable<oFamily> families);

        /// <summary>
        /// The element addition to existing job.
        /// </summary>
        /// <param name="libLocation">
        /// The lib location.
        /// </param>
        /// <param name="familiesRepository">
        /// The families repository.
        /// </param>
        /// <param name="families">
        /// The families.
        /// </param>
        void InvokeElementAdditionToExistingJob(LibraryLocation libLocation, Families familiesRepository, IEnumerable<oFamily> families);
    }
}
