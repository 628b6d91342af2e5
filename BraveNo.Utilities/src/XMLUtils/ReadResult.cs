/*
 * Two-valued outcome of an XML read: success or failure.
 */
using System.Xml.Schema;

namespace BraveNo.Utilities.XMLUtils
{
	public enum ReadResult
	{
		Success,
		Failed
	}
}
