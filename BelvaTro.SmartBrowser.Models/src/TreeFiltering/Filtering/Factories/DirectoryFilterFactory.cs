/*
 * Builds one directory filter per family from the folder that holds the family file and the
 * family's root folder. A filter factory chain can use it to place families in the tree by where
 * they are stored.
 */
using System.Collections.Generic;
using BraveNo.Repository.Data.Factory.Interfaces;
using BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Filters;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using System.IO;
using static BelvaTro.SmartBrowser.Models.FamilyLibrary.oFamily;

namespace BelvaTro.SmartBrowser.Models.FamiliesRepresentation.TreeFiltering.Filtering.Factories {
    public class DirectoryFilterFactory : IFilterFactory<oFamily> {
        /// <summary>
        /// Example: a path of C:\Lib\Doors\Door.rfa gives C:\Lib\Doors as the directory.
        /// </summary>
        public List<ITreeFilter<oFamily>> Construct(oFamily item) {
            // Path.GetDirectoryName returns null for a root path and throws on invalid path
            // characters.
            string directory = Path.GetDirectoryName(item.Path);
            List<ITreeFilter<oFamily>> filters = new List<ITreeFilter<oFamily>> {
                 new DirectoryFilter<oFamily>(directory, item.RootFolder)
            };
            return filters;
        }
    }
}
