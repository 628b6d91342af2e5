using System;

using Autodesk.Revit.DB;

using BraveNo.ElementUtils;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// Which parameter a setting names: its name and, for a built-in one, its id. Serialisable.
    /// </summary>
    [Serializable]
    public class ParameterInfoBase
    {
        public string Name { get; set; }

        public BuiltInParameter BuiltinParam { get; set; } = BuiltInParameter.INVALID;

        /// <summary>
        /// The element's parameter the info describes: by built-in id, else by name.
        /// </summary>
        public static Parameter GetParameter(Element element, ParameterInfoBase info)
        {
            if (element == null || info == null)
            {
                return null;
            }
            return (info.BuiltinParam != BuiltInParameter.INVALID ? element.GetParameter(info.BuiltinParam) : null)
                ?? element.GetParameter(info.Name);
        }
    }
}
