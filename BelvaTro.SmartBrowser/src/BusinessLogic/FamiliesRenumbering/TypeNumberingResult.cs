/*
 * Holds whether renumbering of a Type succeeded, the oType involved and its message.
 */
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
namespace BelvaTro.SmartBrowser.BusinessLogic.FamiliesRenumbering
{
    public class TypeNumberingResult
    {
        public bool Success { get; set; }
        public oType Type { get; set; }
        public string RenumberingMessage { get; set; }
    }
}
