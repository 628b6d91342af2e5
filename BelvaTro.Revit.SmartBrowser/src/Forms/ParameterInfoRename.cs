using BraveNo.ElementExtentions;

namespace BelvaTro.Revit.SmartBrowser.Forms
{
    /// <summary>
    /// A parameter whose value goes into a type name, between its prefix and postfix.
    /// </summary>
    public class ParameterInfoRename
    {
        public ParameterInfoRename(string prefix, string postfix, ParameterInfo parameterInfo)
        {
            Prefix = prefix;
            Postfix = postfix;
            ParameterInfo = parameterInfo;
        }

        public string Prefix { get; set; }
        public string Postfix { get; set; }
        public ParameterInfo ParameterInfo { get; }
    }
}
