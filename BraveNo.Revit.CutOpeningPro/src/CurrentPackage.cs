using Ac.Products;
using System;
using System.Reflection;

namespace BraveNo.Revit.CutOpeningPro
{
    internal class CurrentPackage
    {
        public static Package Package;
        public static InstalledPackageBase InstalledPackage;

        /// <summary>
        /// Package must load before the installed copy can be found from this assembly's location.
        /// Any throw here makes the type unusable for the rest of the process.
        /// </summary>
        static CurrentPackage()
        {
            CurrentPackage.Package = Package.Load();

            if (CurrentPackage.Package == null)
                throw new Exception("Failed to load product information for software '" + CurrentComponentId.Id + "')");

            CurrentPackage.InstalledPackage = InstalledPackageAnalizer.GetInstalledPackage(CurrentPackage.Package, Assembly.GetExecutingAssembly().Location);

            if (CurrentPackage.InstalledPackage == null)
                throw new Exception("Failed to load installed product information for software '" + CurrentComponentId.Id + "')");
        }
    }
}
