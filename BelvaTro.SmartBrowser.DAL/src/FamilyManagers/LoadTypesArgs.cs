/*
 * Pairs an oFamily with a list of oType values; the constructor stores both references as given.
 */
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using System.Collections.Generic;
namespace BelvaTro.SmartBrowser.DAL.FamilyManagers
{
    public class LoadTypesArgs
    {
        public oFamily F { get; set; }
        public List<oType> T { get; set; }

        public LoadTypesArgs(oFamily f, List<oType> t)
        {
            F = f;
            T = t;
        }
    }
}
