/*
 * Holds one anchor entry and parses it from five consecutive entries, each a length byte followed
 * by that many UTF-8 bytes.
 */
using System;
using System.Globalization;
using System.Text;

internal sealed class AnchorRecord {
    public string Identifier { get; set; }
    public string Path { get; set; }
    public string Digest { get; set; }
    public bool IsEnabled { get; set; }
    public int Revision { get; set; }

    public AnchorRecord(string identifier, string path, string digest, bool isEnabled, int revision) {
        Identifier = identifier;
        Path = path;
        Digest = digest;
        IsEnabled = isEnabled;
        Revision = revision;
    }

    /// <summary>
    ///     Reads a record made of five length-prefixed UTF-8 entries.
    /// </summary>
    /// <param name="rawFromDisk">Data to read.</param>
    /// <returns>An instance of the read content.</returns>
    public static AnchorRecord Read(byte[] rawFromDisk) {
        int index = 0;
        string identifier = ReadEntry(rawFromDisk, ref index);
        string path = ReadEntry(rawFromDisk, ref index);
        string digest = ReadEntry(rawFromDisk, ref index);
        string isEnabled = ReadEntry(rawFromDisk, ref index);
        string revision = ReadEntry(rawFromDisk, ref index);

        // Boolean.Parse accepts True or False in any case and throws FormatException otherwise;
        // NumberStyles.None allows digits only, so a sign or surrounding spaces fail.
        return new AnchorRecord(
            identifier, path, digest, Boolean.Parse(isEnabled), Int32.Parse(revision, NumberStyles.None, CultureInfo.InvariantCulture)
            );
    }

    private static string ReadEntry(byte[] buf, ref int fromIndex) {
        // One length byte caps each entry at 255 bytes; for bytes 3,'a','b','c' the result is abc
        // and fromIndex advances by 4. A buffer that is too short throws.
        var len = buf[fromIndex];
        var intlen = Convert.ToInt32(len);
        var result = Encoding.UTF8.GetString(buf, fromIndex + 1, intlen);
        fromIndex += intlen + 1;

        return result;
    }
}
