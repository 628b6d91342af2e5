/*
 * Resolves this component's definition and installed record from the loaded package once, in a
 * static constructor, and sets the image of the main drop-down button. The constructor runs on
 * first use of any static member and reads CurrentPackage first, so that type's constructor runs
 * before it. A throw here leaves the type failing with TypeInitializationException on every later
 * access in the process.
 */
namespace BelvaTro.Revit.SmartBrowser
{
    internal class CurrentComponent
    {
        public static Ac.Products.Component Component;
        public static Ac.Products.InstalledComponent InstalledComponent;
        public static string ProgramDataFolder;

        static CurrentComponent()
        {
            // With the check flag off, the constructor returns early and all three fields stay
            // null, so readers must allow for null.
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


            ProgramDataFolder = BraveNo.Revit.Extentions.Utilities.LibraryUtilities.GetDataFolderPath(CurrentComponent.InstalledComponent.ProgramLocation);
        }

        internal static void SetBitmapForMainButton(EldeMex.Menu.DropDownButton mainButton, bool update)
        {
            // The built-in image is set first so it stays if anything below fails; every exception
            // in this block, including one from a null Component, is swallowed.
            mainButton.LargeImage = Properties.Resources.Browser;

            try
            {
                string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                string imageFileName = Component.Parameters.GetValue("ImageFileName");

                if (imageFileName != null)
                {
                    string imageFullFileName = System.IO.Path.Combine(dir, imageFileName);

                    if (BraveNo.Utilities.InputOutputUtilities.FileExists(imageFullFileName))
                    {
                        // A Bitmap built from a file keeps that file open while the bitmap lives.
                        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imageFullFileName);

                        mainButton.LargeImage = bitmap;
                    }
                }
            }
            catch
            {}

            // The update badge is added only when ITXMenu is false and update is true; the changed
            // image is copied into a new Bitmap before it is assigned, and any failure keeps the
            // previous image.
            if (Revit.SmartBrowser.Applications.StartUp.ITXMenu == false && update)
            {
                try
                {
					System.Drawing.Image image = mainButton.LargeImage;
                    BraveNo.Utilities.ImageUtils.AddUpdateImage(ref image, Properties.Resources.RecommendedUpdate32);
                    
					mainButton.LargeImage = new System.Drawing.Bitmap(image);
                    update = true;
                }
                catch
                {}
            }
		}
    }

    internal class CurrentComponentId
    {
        /// <summary>
        /// Read by the static constructors of CurrentComponent and CurrentPackage, so any change
        /// must be made before either type is first touched.
        /// </summary>
        public static string Id = "59854F65-3DEC-4CC7-89DD-6D8788063F8E";
    }
}
