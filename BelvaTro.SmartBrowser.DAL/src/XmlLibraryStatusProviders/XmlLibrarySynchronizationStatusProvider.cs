/*
 * Works out how a library XML compares with the files on disk and reports this as a LibraryStatus,
 * cached per storage location. Entries come from the injected reader, which receives the same
 * Reset flag, so both caches refresh together. Missing family files decide the status on their
 * own. Otherwise the date, new-file, PNG and DWFX checks each give one status or _undefined, and
 * those that are not _undefined are combined with a bitwise OR. Any exception, a missing XML file
 * or an empty entry list yields _undefined without caching it.
 */
namespace BelvaTro.SmartBrowser.DAL.XmlLibraryStatusProviders
{
    using BraveNo.Common.ValueProviders.Interfaces;
    using BelvaTro.SmartBrowser.DAL.XmlLibraryReaders;
    using BelvaTro.SmartBrowser.Models;
    using BraveNo.Utilities;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using BelvaTro.Revit.SmartBrowser.CommonFunctions;
    using BraveNo.Utilities.Extensions;

    public class XmlLibrarySynchronizationStatusProvider : IXmlLibrarySynchronizationStatusProvider
    {
        readonly IValueProvider<LibraryMainInfoProviderArgs, List<FamilyDatePathAndExternalFilesPaths>> _xmlFamilyDatePathAndExternalPathReader;
        /// <summary>
        /// Keyed by StorageLocation; entries leave only through ResetCache or a Reset request.
        /// </summary>
        Dictionary<string, LibraryStatus> _cachedLibraryInfo = new();
        public XmlLibrarySynchronizationStatusProvider(IValueProvider<LibraryMainInfoProviderArgs, List<FamilyDatePathAndExternalFilesPaths>> xmlFamilyDatePathAndExternalPathReader)
        {
            _xmlFamilyDatePathAndExternalPathReader = xmlFamilyDatePathAndExternalPathReader;
        }
        public LibraryStatus Provide(LibraryStatusProviderArgs args)
        {
            LibraryStatus result = LibraryStatus._undefined;
            try
            {
                if (args != null && args.Lib != null && InputOutputUtilities.FileExists(args.Lib.StorageLocation))
                {

                    if (args.Reset && this._cachedLibraryInfo.ContainsKey(args.Lib.StorageLocation))
                    {
                        this._cachedLibraryInfo.Remove(args.Lib.StorageLocation);
                    }
                    if (this._cachedLibraryInfo.ContainsKey(args.Lib.StorageLocation))
                    {
                        result = this._cachedLibraryInfo[args.Lib.StorageLocation];
                    }
                    else
                    {
                        List<FamilyDatePathAndExternalFilesPaths> libInfo =
                        this._xmlFamilyDatePathAndExternalPathReader.Provide(new(args.Lib.StorageLocation, args.Reset));
                        if (!CollectionUtils.IsNullOrEmptyIList(libInfo))
                        {
                            LibraryStatus fileExistance = CheckFilesExistance(libInfo);
                            // _undefined here means every family path exists, and only then do the
                            // other checks run.
                            if (fileExistance == LibraryStatus._undefined)
                            {
                                List<LibraryStatus> statuses = new() { CheckFilesDate(libInfo), CheckForNewFiles(libInfo), CheckPngFiles(libInfo),
                                                                        CheckDWFXFiles(libInfo)};
                                // Checks that found nothing are dropped, so they add nothing to
                                // the combined value.
                                statuses.RemoveAll(s => s == LibraryStatus._undefined);
                                if (!CollectionUtils.IsNullOrEmptyIList(statuses))
                                {
                                    // e.g. _outDated from the date check and
                                    // _thumbnailsAreMissingFromDisk from the PNG check give
                                    // _outDated | _thumbnailsAreMissingFromDisk.
                                    result = statuses[0];
                                    if(statuses.Count > 1)
                                    {
                                        for (int x = 1; x < statuses.Count; x++)
                                        {
                                            result = result | statuses[x];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                result = fileExistance;
                            }
                           // Stored even when every check gave _undefined, so a library with no
                           // differences is not checked again until a reset.
                           this._cachedLibraryInfo[args.Lib.StorageLocation] = result;
                        }
                    }
                }
            }
            catch
            { }
            return result;
        }
        public void ResetCache()
        {
            // Replaces the dictionary instead of clearing it; the reader's own cache is not
            // touched.
            this._cachedLibraryInfo = new();
        }
        LibraryStatus CheckFilesExistance(List<FamilyDatePathAndExternalFilesPaths> libInfo)
        {
            // Returns _filesAreMissingFromDisk as soon as any entry's Path does not exist.
            if (!libInfo.Any(x => !InputOutputUtilities.FileExists(x.Path)))
            {
                return LibraryStatus._undefined;
            }
            return LibraryStatus._filesAreMissingFromDisk;
        }
        LibraryStatus CheckFilesDate(List<FamilyDatePathAndExternalFilesPaths> libInfo)
        {
            foreach (var file in libInfo)
            {
                DateTime dateOnDisk = InputOutputUtilities.GetLastWriteTime(file.Path);
                DateTime dateInXml = DateTime.MinValue;
                // TryParse uses the current culture, and an entry whose date text fails to parse
                // is skipped rather than counted as outdated. The first mismatch stops the loop.
                if (DateTime.TryParse(file.Date, out dateInXml) && !dateOnDisk.AreEqual(dateInXml))
                {
                    return LibraryStatus._outDated;
                }
            }
            return LibraryStatus._undefined;
        }
        LibraryStatus CheckPngFiles(List<FamilyDatePathAndExternalFilesPaths> libInfo)
        {
            // Unlike the DWFX check, every entry is tested here, including entries without a PNG
            // path.
            if (!libInfo.Any(x => !InputOutputUtilities.FileExists(x.PngPath)))
            {
                return LibraryStatus._undefined;
            }
            return LibraryStatus._thumbnailsAreMissingFromDisk;
        }
        LibraryStatus CheckForNewFiles(List<FamilyDatePathAndExternalFilesPaths> libInfo)
        {
            try
            {
                // Each distinct root is searched recursively for .rfa files, leaving out archive
                // and backup files.
                foreach (string dir in libInfo.Select(x => x.RootFolder).Distinct())
                {
                    var files = Directory.GetFiles(dir, "*.rfa", SearchOption.AllDirectories);
                    if (!CollectionUtils.IsNullOrEmptyIList(files))
                    {
                        var lstFiles = files.ToList().FindAll(
                             delegate (String x)
                             {
                                 return !CommonFunctions.IsFromArchiveFolder(x) && !CommonFunctions.CheckIfFileIsBackupFile(x);
                             }
                             );
                        if (!CollectionUtils.IsNullOrEmptyIList(lstFiles))
                        {
                            // A disk file counts as new when its lowercased path matches no
                            // decoded, lowercased Path from the XML; this compares every disk file
                            // against every entry.
                            if (lstFiles.Any(x => !libInfo.Any(f => StringUtils.DecodeString(f.Path.ToLower()) == x.ToLower())))
                            {
                                return LibraryStatus._newFilesFound;
                            }
                        }
                    }
                }
            }
            catch
            { }
            return LibraryStatus._undefined;
        }
        /// <summary>
        /// Only entries with a DWFX path count.
        /// </summary>
        LibraryStatus CheckDWFXFiles(List<FamilyDatePathAndExternalFilesPaths> libInfo)
        {
            // One entry whose non-blank DWFX path does not exist is enough to report
            // _dwfxThumbnailsAreMissingFromDisk.
            if (!libInfo.Any(x => !string.IsNullOrWhiteSpace(x.DwfxPath) && !InputOutputUtilities.FileExists(x.DwfxPath)))
            {
                return LibraryStatus._undefined;
            }
            return LibraryStatus._dwfxThumbnailsAreMissingFromDisk;
        }
    }
}
