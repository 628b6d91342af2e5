/*
 * Reads a library XML and returns one entry for each Family element, giving its root folder, date,
 * path, PNG path and DWFX path. Lists are cached per path on the instance, and a Reset request
 * drops that path's list so the file is read again. Only non-empty lists are cached, so a file
 * that yields nothing is reread on every call. Errors never propagate: a failing entry is skipped,
 * and a failing file returns whatever was read before the failure, uncached.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryReaders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BraveNo.Utilities;
    using BraveNo.Utilities.XMLUtils;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class XmlFamilyDatePathAndExternalPathReader : IValueProvider<LibraryMainInfoProviderArgs, List<FamilyDatePathAndExternalFilesPaths>>
    {
        /// <summary>
        /// Keyed by the exact path string, so the same file reached through differently written
        /// paths is cached separately.
        /// </summary>
        Dictionary<string, List<FamilyDatePathAndExternalFilesPaths>> _cachedLibraryInfo = new();
        public List<FamilyDatePathAndExternalFilesPaths> Provide(LibraryMainInfoProviderArgs args)
        {
            List<FamilyDatePathAndExternalFilesPaths> locInfo = new();
            try
            {
                if (args.Reset && this._cachedLibraryInfo.ContainsKey(args.Path))
                {
                    this._cachedLibraryInfo.Remove(args.Path);
                }
                if (this._cachedLibraryInfo.ContainsKey(args.Path) && !CollectionUtils.IsNullOrEmptyIList(this._cachedLibraryInfo[args.Path]))
                {
                    // The cached list itself is returned, so a caller that changes it also changes
                    // the cache.
                    locInfo = this._cachedLibraryInfo[args.Path];
                }
                else
                {
                    // FileShare.ReadWrite lets the file be read while another process has it open
                    // for writing.
                    using (Stream stream = new FileStream(args.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (XmlReader Reader = XmlReader.Create(stream))
                        {
                            Reader.MoveToContent();
                            // Values are read in the order RootFolder, DateModified, Path,
                            // PNGPath, DWFXPath; a failure inside one entry drops only that entry.
                            while (Reader.ReadToFollowing("Family"))
                            {
                                try
                                {
                                    string rootFolder = XMLReader.ReadToFollowingAndGetValue(Reader, "RootFolder");
                                    string date = XMLReader.ReadToFollowingAndGetValue(Reader, "DateModified");
                                    string path = XMLReader.ReadToFollowingAndGetValue(Reader, "Path");
                                    string pngPath = XMLReader.ReadToFollowingAndGetValue(Reader, "PNGPath");
                                    string dwfxPath = XMLReader.ReadToFollowingAndGetValue(Reader, "DWFXPath");
                                    locInfo.Add(new(rootFolder, path, date, pngPath, dwfxPath));
                                }
                                catch
                                { }
                            }
                        }
                    }
                    // An empty result is not stored, so the next call tries the file again.
                    if (!CollectionUtils.IsNullOrEmptyIList(locInfo))
                    {
                        this._cachedLibraryInfo[args.Path] = locInfo;
                    }
                }
            }
            catch
            { }
            return locInfo;
        }
    }
}
