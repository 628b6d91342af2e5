using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// Change state of a family or type in a modification job: its former names.
    /// </summary>
    public class FamilyAndTypeInfo
    {
        public ActionStatus action;
        public List<string> OldFamilyName { get; set; }
        public List<string> OldTypeName { get; set; }
    }
}
