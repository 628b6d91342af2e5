using Autodesk.Revit.DB;

namespace BraveNo.ElementUtils.RevitUnitUtils
{
    /// <summary>
    /// A parameter data type with its display name.
    /// </summary>
    public class NameParameterType
    {
        public NameParameterType(string name, ParameterType parameterType)
        {
            Name = name;
            ParameterType = parameterType;
        }

        public string Name { get; }

        public ParameterType ParameterType { get; }
    }
}
