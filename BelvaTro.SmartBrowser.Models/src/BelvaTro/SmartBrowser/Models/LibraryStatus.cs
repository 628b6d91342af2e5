using System;

namespace BelvaTro.SmartBrowser.Models
{
    /// <summary>
    /// State of a library against the files on disk; the flags combine.
    /// </summary>
    [Flags]
    public enum LibraryStatus
    {
        _undefined = 0,
        _filesAreMissingFromDisk = 1,
        _outDated = 2,
        _newFilesFound = 4,
        _thumbnailsAreMissingFromDisk = 8,
        _dwfxThumbnailsAreMissingFromDisk = 16,
        IncomingSynchronization = 32,
        WithHeaderChange = 64
    }
}
