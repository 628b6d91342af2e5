/*
 * Prism event whose args carry a list of product names and a list of LicenseItemModel entries.
 */
using Ac21.T4RDock.Models;
using Prism.Events;
using System.Collections.Generic;

namespace DranoVio.Events
{
    public class ShowHelpForProductEvent : PubSubEvent<ShowHelpForProductEventArgs>
    {

    }

    public class ShowHelpForProductEventArgs
    {
        /// <summary>
        /// Both lists default to null, and no pairing between them is enforced.
        /// </summary>
        public List<string> ProductNameList { get; set; }
        public List<LicenseItemModel> ActiveLicenses { get; set; }
    }
}
