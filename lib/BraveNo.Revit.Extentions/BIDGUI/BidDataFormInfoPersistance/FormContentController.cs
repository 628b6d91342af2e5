using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using BraveNo.ElementExtentions;

namespace BraveNo.Revit.Extentions.BIDGUI.BidDataFormInfoPersistance
{
    /// <summary>
    /// A grid's settings kept in XML files of the settings folder: the chosen parameter columns
    /// ("sp_" file) and the grouping fields ("grouping_" file). No file name, or no file yet, gives
    /// the form's defaults.
    /// </summary>
    public class FormContentController
    {
        private readonly BidDataHolder _holder;

        public FormContentController(BidDataHolder holder, string settingsFolder, string selectedParametersFile, string groupingFile)
        {
            _holder = holder;
            SettingsFolder = settingsFolder;
            SelectedParametersFile = selectedParametersFile;
            GroupingFile = groupingFile;
        }

        public string SettingsFolder { get; }
        public string SelectedParametersFile { get; }
        public string GroupingFile { get; }

        /// <summary>
        /// The saved grouping fields, else the default grouping's fields in order.
        /// </summary>
        public List<string> GetSelectedGroupFields()
        {
            return Read<List<string>>(GroupingFile)
                   ?? _holder?.FormDefaultGrouping?.SelectMany(g => g.Value).ToList()
                   ?? new List<string>();
        }

        public List<ParameterInfo> GetSelectedParameters()
        {
            return Read<List<ParameterInfo>>(SelectedParametersFile)
                   ?? _holder?.FormDefaultParameters?.ToList()
                   ?? new List<ParameterInfo>();
        }

        public void SaveSelectedGroupFields(List<string> groupFields) => Write(GroupingFile, groupFields);

        public void SaveSelectedParameters(List<ParameterInfo> parameters) => Write(SelectedParametersFile, parameters);

        private string PathOf(string file) =>
            string.IsNullOrWhiteSpace(file) || string.IsNullOrWhiteSpace(SettingsFolder) ? null : Path.Combine(SettingsFolder, file);

        private T Read<T>(string file) where T : class
        {
            string path = PathOf(file);
            if (path == null || !File.Exists(path)) return null;
            try
            {
                using (var stream = File.OpenRead(path))
                    return new XmlSerializer(typeof(T)).Deserialize(stream) as T;
            }
            catch
            {
                return null;
            }
        }

        private void Write<T>(string file, T value)
        {
            string path = PathOf(file);
            if (path == null) return;
            Directory.CreateDirectory(SettingsFolder);
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }

    /// <summary>
    /// Sorting and filtering state of a grid.
    /// </summary>
    public class FilterAndSortControl
    {
        /// <summary>
        /// Sorts the table by the grouping fields while the tree is built, so nodes come in value order.
        /// </summary>
        public bool SortTreeView { get; set; } = true;
    }
}
