/*
 * Groups library locations by storage directory for display, producing one
 * GroupedLibraryLocationVM per directory.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaTro.SmartBrowser.Models.BrowserSettings;

namespace BelvaTro.SmartBrowser.UI.ViewModels.OptionsViewModel
{
    public class GroupedLibraryLocationVM
    {
        public string StorageLocation { get; set; }
        public List<LibraryLocation> Libraries { get; set; }

        public GroupedLibraryLocationVM(string storageLocation, List<LibraryLocation> libraries)
        {
            StorageLocation = storageLocation;
            Libraries = libraries;
        }


        public static List<GroupedLibraryLocationVM> Construct(List<LibraryLocation> libraries)
        {
            // GroupBy keeps the order in which each directory first appears and the input order
            // within each group: [A in D1, B in D2, C in D1] gives D1 [A, C] then D2 [B].
            // Libraries with a null directory form one group.
            var groupedLibraries = libraries.GroupBy(x => x.StorageDirectory);
            var r = new List<GroupedLibraryLocationVM>();
            foreach (var group in groupedLibraries)
            {
                r.Add(new GroupedLibraryLocationVM(group.Key, group.ToList<LibraryLocation>()));
            }

            return r;
        }
    }
}
