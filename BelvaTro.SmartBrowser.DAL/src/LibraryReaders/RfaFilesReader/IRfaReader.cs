namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader
{
    using BraveNo.Common.ValueProviders.Interfaces;

    /// <summary>
    /// Reads the family files of a folder into a library.
    /// </summary>
    public interface IRfaReader : IValueProvider<RfaReaderArgs, RfaReaderResult>
    {
    }
}
