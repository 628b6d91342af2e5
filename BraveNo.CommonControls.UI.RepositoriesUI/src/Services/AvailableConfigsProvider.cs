/*
 * Loads the configurations of type T that are stored as XML files directly inside one folder, and
 * returns each one paired with its file path and a repository for that file. Provide lists the
 * files that match the filter, skips any whose file name is in ExcludeNames, and deserializes the
 * rest. It wraps every non-null result. A file that fails to deserialize or cast is skipped on its
 * own. A missing folder gives an empty list, and a failure while listing files gives whatever was
 * gathered so far.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BraveNo.Repository.Configuration.Interfaces;
using BraveNo.Utilities;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;
using FileUtils = BraveNo.Utilities.FileUtils;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Common.ValueProviders.Interfaces;
using System.IO;
using BraveNo.Repository.Repositories;
using BraveNo.Repository.Common;
using BraveNo.Repository.Data.Factory.Interfaces;

namespace BraveNo.CommonControls.UI.RepositoriesUI.RepositoryManager.Services
{
    public class AvailableConfigsProvider<T>: IProviderAsync<List<DeserializedObjectFromFile<T>>> where T: IConfiguration
    {
        #region Fields
        private string _repositoryFolder;
        private string _fileFilter = "*.xml";
        /// <summary>
        /// Passed unchanged as the last argument of every deserialization call.
        /// </summary>
        private bool _useCanDeserializeToCheck = true;
        private IFactory<IRepository<T>, string> _fileRepFactory;

        #endregion
        /// <summary>
        /// Matched exactly against the file name with its extension, so "Default.xml" excludes
        /// "C:\repo\Default.xml" but not "default.xml"; a null list excludes nothing.
        /// </summary>
        public List<string> ExcludeNames { get; set; } = new List<string>();
        public AvailableConfigsProvider(string repositoryFolder, IFactory<IRepository<T>, string> fileRepFactory, bool useCanDeserializeToCheck = true)
        {
            _repositoryFolder = repositoryFolder;
            _fileRepFactory = fileRepFactory;
            _useCanDeserializeToCheck = useCanDeserializeToCheck;
        }
        public async Task<List<DeserializedObjectFromFile<T>>> Provide()
        {
            List<DeserializedObjectFromFile<T>> result = new List<DeserializedObjectFromFile<T>>();
            try
            {
                if (Directory.Exists(_repositoryFolder))
                {
                    // Subfolders are not searched, so only XML files at the top level of the
                    // folder are read.
                    var files = FileUtils.FileListProvider.GetFilesFiltered(_repositoryFolder, _fileFilter, SearchOption.TopDirectoryOnly);
                    if (files != null)
                    {
                        foreach (var fileName in files)
                        {
                            try
                            {
                                // Comparing with true lets a null ExcludeNames count as "not
                                // excluded" instead of throwing.
                                if (ExcludeNames?.Any(x => Path.GetFileName(fileName) == x) == true) continue;

                                // A failed deserialization or a type that can't be cast throws
                                // here, and the inner catch drops only this file.
                                T currItem = (T)AppDomainUtils.ApplicationData.DeserializeXmlFromPath(typeof(T), fileName, _useCanDeserializeToCheck);
                                if (currItem != null)
                                {
                                    var fromFile = new DeserializedObjectFromFile<T>(currItem, fileName);
                                    // With no factory, FileRep stays null, and callers that save
                                    // through it would then fail.
                                    fromFile.FileRep = _fileRepFactory?.Construct(fileName);

                                    result.Add(fromFile);

                                }

                            }
                            catch
                            {

                            }
                        }
                    }

                }
            }
            catch { }
            return result;
        }
    }
}
