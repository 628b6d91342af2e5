using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using BraveNo.Utilities.SerializationUtils;

namespace BraveNo.Revit.CutOpeningPro.Persistance.MepOpeningFamilies
{
    /// <summary>
    /// The opening families chosen for rectangular and round openings, kept for each unit system in
    /// the configurations folder (OpeningFamilies_Metric.xml, OpeningFamilies_Imperial.xml).
    /// </summary>
    public class SelectedOpeningFamilyNames
    {
        public string RectOpeningName { get; set; } = GlobalParametersOpenings.Rectangular_Face_Opening_RFA;
        public string RoundOpeningName { get; set; } = GlobalParametersOpenings.Round_Face_Opening_RFA;

        /// <summary>
        /// The families of the library either opening may be made of.
        /// </summary>
        [XmlIgnore]
        public List<string> RectOpenings { get; set; } = new List<string>();
        [XmlIgnore]
        public List<string> RoundOpenings { get; set; } = new List<string>();

        private string _configPath;

        /// <summary>
        /// Reads the choice for the unit system; without a readable file the default families are
        /// chosen and written there.
        /// </summary>
        public static SelectedOpeningFamilyNames OpenConfig(string configurationsFolder, DisplayUnit unitSystem)
        {
            string path = Path.Combine(configurationsFolder, "OpeningFamilies_" + (unitSystem == DisplayUnit.IMPERIAL ? "Imperial" : "Metric") + ".xml");
            var config = File.Exists(path) ? Serializer.DeserializeXml(typeof(SelectedOpeningFamilyNames), path, true) as SelectedOpeningFamilyNames : null;
            bool write = config == null;
            config = config ?? new SelectedOpeningFamilyNames();
            config._configPath = path;
            if (write)
            {
                config.SaveConfig();
            }
            return config;
        }

        /// <summary>
        /// Lists the library's families (its .rfa files); a chosen family the library lacks is
        /// replaced by the default one, else by the first. False when the library holds none.
        /// </summary>
        public bool ExtractAvailableFamiliesAndCheckSelected(string libraryPath)
        {
            var families = Directory.Exists(libraryPath)
                ? Directory.GetFiles(libraryPath, "*.rfa").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x).ToList()
                : new List<string>();
            if (families.Count == 0)
            {
                return false;
            }
            RectOpenings = families.ToList();
            RoundOpenings = families.ToList();
            RectOpeningName = Available(families, RectOpeningName, new SelectedOpeningFamilyNames().RectOpeningName);
            RoundOpeningName = Available(families, RoundOpeningName, new SelectedOpeningFamilyNames().RoundOpeningName);
            return true;
        }

        private static string Available(List<string> families, string chosen, string standard)
        {
            return families.Contains(chosen) ? chosen : families.Contains(standard) ? standard : families[0];
        }

        /// <summary>
        /// The chosen families are the ones the openings are inserted with.
        /// </summary>
        public void AssignGlobalConstants()
        {
            GlobalParametersOpenings.Rectangular_Face_Opening_RFA = RectOpeningName;
            GlobalParametersOpenings.Round_Face_Opening_RFA = RoundOpeningName;
        }

        public void SaveConfig()
        {
            Serializer.SerializeXml(this, _configPath);
        }
    }
}
