/*
 * Keeps one ClientInfoModel and builds a repository that stores it as an XML file under the user's
 * roaming application data folder. ConstructRepository builds the path, then pairs an XML reader
 * for that path with DefaultClientInfoFactory.
 */
using BraveNo.Repository.Repositories.Interfaces;
using BraveNo.Repository.Data.Factory.Interfaces;
using BraveNo.Repository.Repositories.Implementations;
using BraveNo.Repository.Data.Xml.Implemantations;
using BraveNo.Repository.Data.Xml.Interfaces;
using Ac21.T4RDock.Models;
using System;
using System.IO;

namespace DranoVio.Data.DataProviders
{
    public class ClientInfoProvider
    {
        /// <summary>
        /// No constructor or initializer sets this, so an instance made by the factory carries null
        /// here until a value is assigned.
        /// </summary>
        public ClientInfoModel ClientInfo { get; set; }


        public static IRepository<ClientInfoProvider> ConstructRepository()
        {
            // GetFolderPath with the Create option makes the application data folder if it is
            // absent; two fixed subfolders and the file name are then appended.
            var filePath = Path.Combine(
                Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
                    "TOOLS 4 BIM",
                    "Dock"),
            "ClientInfo2019.xml");


            IXmlReader<ClientInfoProvider> reader = new XmlFullReader<ClientInfoProvider>(filePath);
            IFactory<ClientInfoProvider> factory = new DefaultClientInfoFactory();

            return new XmlFileRepository<ClientInfoProvider>(filePath, reader, factory);
        }
    }

    public class DefaultClientInfoFactory : IFactory<ClientInfoProvider>
    {

        public ClientInfoProvider Construct()
        {
            return new ClientInfoProvider();
        }
    }
}
