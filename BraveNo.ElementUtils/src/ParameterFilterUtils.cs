using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.ElementUtils
{
    public static class ParameterFilterUtils
    {
        /// <summary>
        /// Get ElementParameterFilter for BuiltInParameter and boolean value.
        /// </summary>
        /// <param name="bic">Built-in parameter to filter.</param>
        /// <param name="value">Boolean value to filter.</param>
        /// <returns>ElementParameterFilter used to create filtered element collector.</returns>
        public static ElementParameterFilter CreateEqualsFilter(BuiltInParameter bic, bool value)
        {
            return new ElementParameterFilter
                (ParameterFilterRuleFactory.CreateEqualsRule
                    (new ElementId(bic), GetIntFromBool(value)));
        }


        /// <summary>
        /// Matches elements whose built-in id parameter equals value, for example a level or type
        /// id.
        /// </summary>
        public static ElementParameterFilter CreateEqualsFilter(BuiltInParameter bic, ElementId value)
        {
            return new ElementParameterFilter
                (ParameterFilterRuleFactory.CreateEqualsRule
                    (new ElementId(bic), value));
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
