/*
 * Groups the insertion, extension and join sections into one settings object and builds the XML
 * repository that loads and stores it.
 */
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Utilities.AppDomainUtils;

namespace BraveNo.Revit.CutOpeningPro.Persistance.StructuralOpeningsConfig
{
    public class StructuralOpeningsSettings
    {

        #region Properties

        #region InsertOpeningsSettings

        public InsertOpeningsSettings InsertionSettings { get; set; }

        #endregion


        #region Domain Properties
        public ExtendOpeningSettings ExpansionSettings { get; set; }
        #endregion

        #region Domain Properties
        public JoinOpeningSettings JoinerySettings { get; set; }
        #endregion


        #endregion // Properties


        #region Methods

        /// <summary>
        /// Resolves StructuralOpeningsSettings.xml through ApplicationData.GetFileName and reads it
        /// with a full XML reader. It gives the repository a DefaultSettingsFactory, whose
        /// Construct produces the default settings with the 400 mm distance. Each call builds a new
        /// repository over the same file.
        /// </summary>
        public static IRepository<StructuralOpeningsSettings> ConstructRepository()
        {
            string configFile =
                ApplicationData.GetFileName("StructuralOpeningsSettings.xml", false);
            IXmlReader<StructuralOpeningsSettings> reader = new XmlFullReader<StructuralOpeningsSettings>(configFile);
            IFactory<StructuralOpeningsSettings> factory = new DefaultSettingsFactory();

            return new XmlFileRepository<StructuralOpeningsSettings>(configFile, reader, factory);
        }

        #endregion //Methods
    }
}
