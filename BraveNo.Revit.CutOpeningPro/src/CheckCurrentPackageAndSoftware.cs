namespace BraveNo.Revit.CutOpeningPro
{
    public class CheckCurrentPackageAndSoftware
    {
        /// <summary>
        /// When this is false, CurrentComponent skips loading and leaves its fields null, so set it
        /// before CurrentComponent is first touched.
        /// </summary>
        public static bool CheckIfInstalled = true;

        /// <summary>
        /// Reading the ids runs both static constructors, and any throw there lands here. Those
        /// types then stay unusable, so calling again fails too.
        /// </summary>
        public static bool Check()
        {
            try
            {
                string aaa = CurrentPackage.Package.Definition.Id;

                string bbb = CurrentPackage.InstalledPackage.Id;

                string ccc = CurrentComponent.Component.Definition.Id;

                string ddd = CurrentComponent.InstalledComponent.Id;

                return true;
            }
            catch (System.Exception exc)
            {
                System.Windows.Forms.MessageBox.Show( "Unable to load product information." + System.Environment.NewLine + "Please try to reinstall this product." );
                Ac.Gui.Forms.ExceptionHandler.Show(exc);
                return false;
            }
        }
    }
}
