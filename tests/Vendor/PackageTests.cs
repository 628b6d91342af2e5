using System.IO;
using Ac.Products;
using Ac.Products.Licence;
using Xunit;

namespace Tests.Vendor
{
    // One class, so its tests never run at once: both depend on the package file beside this assembly.
    public class PackageTests
    {
        private const string ComponentId = "59854F65-3DEC-4CC7-89DD-6D8788063F8E";
        private static readonly string Folder = Path.GetDirectoryName(typeof(PackageTests).Assembly.Location);
        private static readonly string PackageFile = Path.Combine(Folder, "Tests.package.xml");

        [Fact]
        public void Package_and_component_parameters_come_from_the_package_file_beside_the_assembly()
        {
            File.WriteAllText(PackageFile,
                "<Package Id='P1' Name='Browser' DisplayName='Smart Browser' VersionMajor='2021' VersionMinor='3' VersionBuild='12' Language='de'>" +
                "<Parameter Key='RibbonTabName' Value='TOOLS 4 BIM' />" +
                "<Component Id='" + ComponentId + "' Name='SB' DisplayName='Smart Browser Pro'><Parameter Key='EHelpUrl' Value='http://localhost/help' /></Component>" +
                "</Package>");
            try
            {
                Package package = Package.Load();

                Assert.Equal("TOOLS 4 BIM", package.Parameters.GetValue("RibbonTabName"));
                Assert.Equal(new[] { 2021, 3, 12 }, new[] { package.Definition.VersionMajor, package.VersionMinor, package.VersionBuild });
                Component component = package.Components.GetComponent(ComponentId);
                Assert.Equal("http://localhost/help", component.Parameters.GetValue("EHelpUrl"));
                Assert.Null(component.Parameters.GetValue("RibbonTabName"));

                InstalledPackageBase installed = InstalledPackageAnalizer.GetInstalledPackage(package, typeof(PackageTests).Assembly.Location);
                Assert.Equal("de", installed.Language);
                Assert.Equal(Folder, installed.InstalledComponents.GetInstalledComponent(ComponentId).ProgramLocation);
                package.Definition.Id = "another package";
                Assert.Null(InstalledPackageAnalizer.GetInstalledPackage(package, typeof(PackageTests).Assembly.Location));

                // This assembly declares a product (below); the licensing runtime holds no licence for it.
                Assert.False(Manager.CheckLicence(package, installed, ComponentId));
            }
            finally
            {
                File.Delete(PackageFile);
            }
        }

        [Fact]
        public void Without_a_package_file_there_is_no_package()
        {
            Assert.Null(Package.Load());
        }
    }
}

namespace Jalvavel.Agent
{
    internal static class SpProduct
    {
        public const string Name = "TOOLS 4 BIM";
        public const string Version = "2021";
    }
}

namespace Jalvavel.Agent.Permutation205Cf
{
    internal static class Identifiers
    {
        public const string ShortCode = "fensadex";
    }
}
