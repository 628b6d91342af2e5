using System.IO;

using Ac.Products;

using Autodesk.Revit.DB;

namespace BraveNo.Revit.Extentions.Utilities
{
    /// <summary>
    /// Folders of an installed component's content: its library ("Library" beside the program), the
    /// library's unit-system part ("Metric" or "Imperial") and its data folder ("Data").
    /// </summary>
    public static class LibraryUtilities
    {
        public static string GetInstalledLibraryLocation(InstalledComponent component)
        {
            return Path.Combine(component.ProgramLocation, "Library");
        }

        /// <summary>
        /// The library's folder for documents of the unit system; with create it is made when missing.
        /// </summary>
        public static string GetLibraryLocation(DisplayUnit unitSystem, string libraryLocation, bool create)
        {
            string folder = Path.Combine(libraryLocation, unitSystem == DisplayUnit.METRIC ? "Metric" : "Imperial");
            if (create) Directory.CreateDirectory(folder);
            return folder;
        }

        public static string GetDataFolderPath(string programLocation)
        {
            return Path.Combine(programLocation, "Data");
        }
    }
}
