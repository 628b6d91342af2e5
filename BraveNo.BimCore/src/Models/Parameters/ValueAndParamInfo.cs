/*
 * Pairs a value with the ParamInfo that describes its parameter.
 */
namespace BraveNo.BimCore.Models.Parameters
{
    public class ValueAndParamInfo
    {
        public object Value { get; set; }

        public ParamInfo P { get; set; }
    }
}
