namespace BraveNo.Revit.CutOpeningPro
{
    internal class CurrentComponent
    {
        public static Ac.Products.Component Component;
        public static Ac.Products.InstalledComponent InstalledComponent;

        /// <summary>
        /// Each lookup needs the one before it, in this order: package, component, installed
        /// package, installed component. Touching CurrentPackage first runs its own constructor,
        /// which already throws when loading fails.
        /// </summary>
        static CurrentComponent()
        {
            if (!CheckCurrentPackageAndSoftware.CheckIfInstalled)
                return;

            if (CurrentPackage.Package == null)
                throw new System.Exception("Failed to load product information for software '" + CurrentComponentId.Id + "')");


            CurrentComponent.Component = CurrentPackage.Package.Components.GetComponent(CurrentComponentId.Id);

            if (CurrentComponent.Component == null)
                throw new System.Exception("Software '" + CurrentComponentId.Id + "' not found in product '" + CurrentPackage.Package.Definition.Id + "')");


            if (CurrentPackage.InstalledPackage == null)
                throw new System.Exception("Failed to load installed product information for software '" + CurrentComponentId.Id + "')");

            CurrentComponent.InstalledComponent = CurrentPackage.InstalledPackage.InstalledComponents.GetInstalledComponent(CurrentComponentId.Id);

            if (CurrentComponent.InstalledComponent == null)
                throw new System.Exception("Installed Software '" + CurrentComponentId.Id + "' not found in product '" + CurrentPackage.InstalledPackage.Id + "')");
        }
    }

    internal class CurrentComponentId
    {
        /// <summary>
        /// This key finds this component in the package and is also passed to the licence check.
        /// </summary>
        public static string Id = "049212DA-EF29-4165-BD0A-8C4FF02DFDE8";
    }
}
