using System.Collections.Generic;

namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// What a modification job has done to one parameter of a type; kept with the parameter in the job's XML.
    /// </summary>
    public class ParamInfoForModifyState
    {
        public ActionStatus parameterStatus { get; set; } = ActionStatus.None;
        public bool changedValue { get; set; }
        public bool modified { get; set; }
        public bool lockParameter { get; set; }
        public bool missingParam { get; set; }
        public bool newParameter { get; set; }
        public bool renamedParameter { get; set; }
        public bool replaceParam { get; set; }
        public List<string> oldParameterName { get; set; }
        /// <summary>The shared parameter a replaced parameter becomes (none: the family's own).</summary>
        public SharedParametersSettings sharedParametersSettings { get; set; }
    }
}
