/*
 * Wraps one library location and its families repository. It loads the repository's Families
 * content on request and remembers the storage file's last write time, so callers can spot changes
 * made to the file from outside. Load(true) reads the file and records its timestamp, Load(false)
 * returns what was loaded before, and WasFileModified compares the stored timestamp with the
 * file's current one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Repositories.Interfaces;
using BelvaTro.SmartBrowser.Models;
using BelvaTro.SmartBrowser.Models.BrowserSettings;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.FileUtils;

namespace BelvaTro.SmartBrowser.UI.ViewModels.Browser.HelperViewModels
{
    public class LibraryRepositoryViewModel
    {
        /// <summary>
        /// Timestamp of the storage file taken at the last repository load; it stays
        /// DateTime.MinValue until then, which WasFileModified treats as "no baseline yet".
        /// </summary>
        private DateTime _lastWriteTimeDate;
        private IRepository<Families> _repository;
        private Families _lib;
        public IRepository<Families> Repository
        {
            get => _repository;
            set => _repository = value;
        }

        public LibraryLocation LibLocation { get; set; }

        public string Name
        {
            get { return LibLocation.StorageName; }
        }

        public string FullName
        {
            get => LibLocation.StorageLocation;
            set => LibLocation.StorageLocation = value;
        }

        public Families Lib
        {
            get => _lib;
            set => _lib = value;
        }

        public LibraryRepositoryViewModel(LibraryLocation libLocation,
                                          IRepository<Families> repository)
        {
            LibLocation = libLocation;
            _repository = repository;
        }

        private void LoadRepository()
        {
            // The timestamp is read before the load, so a write that lands during Load makes the
            // next WasFileModified call report a change.
            _lastWriteTimeDate = FileInfoUtils.GetLastWriteTime(LibLocation.StorageLocation);
            // The repository is switched to ReadOnly only around the Load call, then set back to
            // whatever mode it had before.
            var initialMode = _repository.Mode;
            _repository.Mode = RepositoryMode.ReadOnly;
            Lib = _repository.Load();
            _repository.Mode = initialMode;
        }

        public List<oFamily> Load(bool reload)
        {
            if(reload)
                LoadRepository();

            // Builds a new list holding the same family objects, or an empty list when nothing is
            // loaded yet or the loaded Families has no Family collection.
            return Lib?.Family?.Select(x => x)?
                      .ToList() ?? new List<oFamily>();
        }
        public bool WasFileModified()
        {

            try
            {
                var lastWr = FileInfoUtils.GetLastWriteTime(LibLocation.StorageLocation);
                // With no load done yet, the first call adopts the file's current time as the
                // baseline and so reports false.
                if (DateTime.Compare(_lastWriteTimeDate, DateTime.MinValue) == 0)
                    _lastWriteTimeDate = lastWr;

                return DateTime.Compare(_lastWriteTimeDate, lastWr) != 0;
            }
            catch
            {
                //ignore
            }
            // If reading the timestamp throws, the file is reported as unchanged.
            return false;
        }
    }
}
