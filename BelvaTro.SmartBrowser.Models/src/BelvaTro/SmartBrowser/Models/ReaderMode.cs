namespace BelvaTro.SmartBrowser.Models
{
    /// <summary>
    /// Read adds the new family files to a library; Output synchronises it with the files.
    /// </summary>
    public enum ReaderMode
    {
        Read,
        Output
    }
}
