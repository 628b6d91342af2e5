using Autodesk.Revit.DB;
using BraveNo.ElementUtils.ExtensionMethods;

namespace BraveNo.ElementUtils
{
    public static class ParameterInstanceOrTypeUtils
    {
        /// <summary>
        /// The instance's parameter of that name, else its type's; null when neither has one.
        /// </summary>
        public static Parameter GetParameter_InstanceOrType(this Element element, string name)
        {
            return element.GetParameter(name) ?? element.GetTypeElement()?.GetParameter(name);
        }

        /// <summary>
        /// The integer value; the default for a missing parameter or one of another storage type.
        /// </summary>
        public static int GetParameterValueAsInteger(this Parameter parameter, int defaultValue)
        {
            return parameter != null && parameter.StorageType == StorageType.Integer ? parameter.AsInteger() : defaultValue;
        }
    }
}
