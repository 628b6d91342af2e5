using System.Xml;

namespace BraveNo.Utilities.XMLUtils
{
    public static class XMLReader
    {
        /// <summary>
        /// Moves the reader to the next element of the name and returns its text; null when no such
        /// element follows.
        /// </summary>
        public static string ReadToFollowingAndGetValue(XmlReader reader, string elementName)
        {
            return reader.ReadToFollowing(elementName) ? reader.ReadElementContentAsString() : null;
        }
    }
}
