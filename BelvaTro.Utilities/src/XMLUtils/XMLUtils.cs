/*
 * Declares two success-or-failed outcome enums, one named for reading and one for validation.
 */
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BelvaTro.Utilities.XMLUtils
{
    public enum ReadResult
    {
        Success,
        Failed
    };

    public enum ValidationResult
    {
        Success,
        Failed
    }
}
