namespace BelvaTro.SmartBrowser.DAL.LibraryReaders.RfaFilesReader
{
    /// <summary>
    /// Possible read status of family library or revit file
    /// </summary>
    public enum ReadStatus
    {
        /// <summary>
        /// Operation is successfull.
        /// </summary>
        Success,

        /// <summary>
        /// Operation is failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Operation was canceled.
        /// </summary>
        Canceled
    }
}
