/*
 * Hooks the add-in into Revit's start-up and shutdown. Both entry points build the ribbon and pane
 * through CreateMenu.Create. Only StartUp sets CreateMenu.InitializedFromRevitStartUp first, so
 * the update check runs only on that path.
 */
namespace BelvaTro.SmartBrowser.Applications
{
    using System.IO;
    using BelvaTro.SmartBrowser.Common;
    using BelvaTro.SmartBrowser.Menu;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;
    using BraveNo.Utilities;
    using BelvaTro.Revit.SmartBrowser;


    public class DockStartupShutDown
    {
        public static void OnStartup(UIControlledApplication application)
        {
            // InitializedFromRevitStartUp is left at its default false here, so CreateMenu.Create
            // skips the update check and shows no update badge.
            CreateMenu.Create(application);
        }

        public static void OnShutdown(UIControlledApplication application)
        {
            
        }

    }

    
    #region StartUp

    /// <summary>
    /// entry point for executed assembly
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]

    public class StartUp : Autodesk.Revit.UI.IExternalApplication
    {
        #region Public Methods

 
        public Result OnStartup(UIControlledApplication application)
        {
            // Any open DWF viewer form is closed before the ribbon is built.
            DwfxViewerUtils.DWFViewerFormShutDown();
            // This must be set before Create, because Create reads it to decide whether
            // CheckForUpdate runs.
            CreateMenu.InitializedFromRevitStartUp = true;
            CreateMenu.Create(application);

            return Result.Succeeded;
        }



        public Result OnShutdown(UIControlledApplication application)
        {
            DwfxViewerUtils.DWFViewerFormShutDown();
            // The template copy at SBGlobalConstants.fullPathTemplateToCopy is removed on
            // shutdown, and only when it exists.
            if (InputOutputUtilities.FileExists(SBGlobalConstants.fullPathTemplateToCopy))
            {
                InputOutputUtilities.DeleteFile(SBGlobalConstants.fullPathTemplateToCopy);
            }

            return Result.Succeeded;
        }

        #endregion Public Methods
    }

    #endregion StartUp
}
