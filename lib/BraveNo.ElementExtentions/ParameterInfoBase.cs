using System;

using Autodesk.Revit.DB;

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
    }
}
