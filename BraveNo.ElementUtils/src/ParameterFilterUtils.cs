using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.ElementUtils
{
    public static class ParameterFilterUtils
    {
        /// <summary>
        /// Get ElementParameterFilter for BuiltInParameter and boolean value.
        /// </summary>
        /// <param name="bip">Built-in parameter to filter.</param>
        /// <param name="value">Boolean value to filter.</param>
        /// <returns>ElementParameterFilter used to create filtered element collector.</returns>
        public static ElementParameterFilter CreateEqualsFilter(BuiltInParameter bip, bool value)
        {
            return new ElementParameterFilter
                (ParameterFilterRuleFactory.CreateEqualsRule
                    (new ElementId(bip), GetIntFromBool(value)));
        }


        /// <summary>
        /// Matches elements whose built-in id parameter equals value, for example a level or type
        /// id.
        /// </summary>
        public static ElementParameterFilter CreateEqualsFilter(BuiltInParameter bip, ElementId value)
        {
            return new ElementParameterFilter
                (ParameterFilterRuleFactory.CreateEqualsRule
                    (new ElementId(bip), value));
        }

        private static int GetIntFromBool(bool value)
        {
            if (value)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
