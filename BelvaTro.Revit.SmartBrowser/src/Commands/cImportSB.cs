/*
 * Connects Revit external commands to a single string-keyed dispatcher, Core.Core, so none of
 * these classes holds feature logic of its own. Revit calls Execute, which passes only the
 * UIApplication on to Start, and the message and element set are left untouched, so any failure
 * text has to come from Core rather than from Revit's message argument. Start assigns uiApp,
 * action and actionParam before it calls Core.Start, and it reads the returned Result only
 * afterwards, so that order is required. Each run works on its own Core object, so these classes
 * carry no state from one command to the next. All classes share the same shape, so adding a
 * command means copying one class and changing only its key string.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BraveNo.Repository;
using Ac.AppApi.Controllers.Interfaces;
using BelvaTro.Revit.SmartBrowser.Core;

namespace BelvaTro.Revit.SmartBrowser.Commands
{
    /// <summary>
    /// Every command in this file is a thin wrapper. It builds a new Core, sets one action key with
    /// an empty parameter, runs it and hands Core's Result back to Revit. With Manual transaction
    /// mode Revit opens no transaction around the command.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandProjectFamilyBrowser : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {

        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Execute only unwraps commandData. The ref message and elements parameters are never
            // assigned or read, so Revit gets no message from this command, and the command's
            // whole outcome is the Result produced by Start.
            return Start(commandData.Application);
        }

        /// <summary>
        /// Always reports the command as available, whatever categories are selected.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            // No check is made on applicationData or selectedCategories, so the command stays
            // enabled in whatever context Revit queries. Any requirement for this action, such as
            // an open document, has to be handled inside Core.
            return true;
        }

        /// <summary>
        /// Start can also be reached without ExternalCommandData. Any caller holding a
        /// UIApplication can run the same action by calling it directly and gets back the same
        /// Result that Execute would return.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            // Core.Core is the Core class inside the Core namespace. Within this namespace a bare
            // Core would resolve to the namespace, which is why the name is written twice.
            Core.Core tCore = new Core.Core();
            // In this wrapper, uiApp is the only thing that links Core to the running Revit
            // session, so it has to be set before Core.Start is called.
            tCore.uiApp = UiApp;
            // This string alone decides what Core does. The class name plays no part.
            tCore.action = "ProjectFamilyBrowser";
            // No command in this file uses actionParam for data. Every class sets it to the empty
            // string, so only the action key varies from one class to another.
            tCore.actionParam = "";
            // The result is read after Start returns, so Core must have set it by then.
            tCore.Start();
            // The Result comes from Core unchanged. For example, if Core leaves Failed for this
            // action, that is exactly what Revit receives from Execute.
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Same wrapper. Here the action key is the class name itself, lowercase prefix included.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class cImportDwfx : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // This is the same forwarding as in the other commands: ExternalCommandData is reduced
            // to its UIApplication, and the ref message is never set.
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            // Both arguments are ignored here too, so the import can be started with any selection
            // or with none.
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            // A new Core is built on every run. Whatever one import leaves in its Core object is
            // dropped when Start returns, because this class keeps no reference to it.
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            tCore.action = "cImportDwfx";
            tCore.actionParam = "";
            // Result is read on the very next line, so any value Core sets after its Start has
            // returned never reaches Revit.
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Purge command. Its key is PurgeFamily, not the class name.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandPurgeFamily : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // The purge uses the same Execute-to-Start path, and this class adds no check or
            // prompt of its own before Core runs.
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            // Each purge gets its own Core, so two purges run one after another share nothing
            // through this class.
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // To find what a purge does, search Core for the literal PurgeFamily, because the text
            // CommandPurgeFamily never reaches Core.
            tCore.action = "PurgeFamily";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key sent here is UpdateFamily, which is shorter than the class name.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    internal class CommandUpdateFamilyWithParameter : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            // This class is declared internal rather than public, but its availability logic is
            // the same unconditional true as in the rest of the file.
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // UpdateFamily is the whole key. Nothing from the WithParameter part of the class name
            // is passed, and actionParam stays empty as well.
            tCore.action = "UpdateFamily";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Opens the sub-category load configuration. The key repeats the full class name.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandSubCategoriesDataLoadConfiguration : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {

        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            // Configuration opens through the same fresh-Core path. Any settings it reads or saves
            // are not held by this class.
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // This key keeps the Command prefix, while keys such as FamilyBrowser and
            // BrowserOptions drop it. The file follows no single naming rule, so each key must be
            // copied character for character.
            tCore.action = "CommandSubCategoriesDataLoadConfiguration";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Sends CreateSharedParameters, which drops the Command prefix of the class name.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandCreateSharedParameters : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // CreateSharedParameters is sent with an empty actionParam, so this wrapper itself
            // supplies no list of parameters to create.
            tCore.action = "CreateSharedParameters";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key matches the class name exactly.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandGeneralConfiguration : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {

        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // As with the other exact-match keys, renaming the class would leave this string
            // unchanged, and so would leave Core's behaviour unchanged.
            tCore.action = "CommandGeneralConfiguration";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key matches the class name exactly.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandModifyFamilies : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // CommandModifyFamilies and CommandOpenAndModifyFamilies below are separate keys. Core
            // can therefore treat them differently, even though the two wrapper classes are
            // otherwise identical.
            tCore.action = "CommandModifyFamilies";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Differs from CommandModifyFamilies only by its key, which also carries the Open prefix.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandOpenAndModifyFamilies : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // The Open variant differs only in this string. Swapping the two keys would swap the
            // two commands' behaviour without any compiler error.
            tCore.action = "CommandOpenAndModifyFamilies";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key matches the class name exactly.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandExportFamilyToTypeCatalog : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        /// <summary>
        /// As in every class, Start returns nothing of its own here; the value comes straight from
        /// Core's Result after Core.Start.
        /// </summary>
        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // This wrapper passes no output path for the export, because actionParam is empty as
            // it is everywhere else in this file.
            tCore.action = "CommandExportFamilyToTypeCatalog";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key matches the class name exactly.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandTransferUnits : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // The key is the full class name, so a text search for CommandTransferUnits finds both
            // this wrapper and any code that compares against the same string.
            tCore.action = "CommandTransferUnits";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Project upgrade. Its key differs from the family upgrade below only by Projects versus
    /// Families.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandUpgradeProjects : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // This key says Projects and the next class's key says Families. A one-word slip in
            // either string would send the command to the other upgrade's action.
            tCore.action = "CommandUpgradeProjects";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Family upgrade. Its key differs from the project upgrade above only by Families versus
    /// Projects.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandUpgradeFamilies : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            // Availability does not depend on what kind of document is active, because both
            // arguments are ignored.
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // Families is plural in this key, while UpdateFamily and PurgeFamily above are
            // singular, so the exact form must be kept.
            tCore.action = "CommandUpgradeFamilies";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key ends in WithSmartFamilyBrowser, which the class name lacks, so a search by class
    /// name won't find it.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandUpdateFamiliesFromLibrary : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            // Like the others, this command is enabled in every queried context, regardless of the
            // active document or the selection.
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // At 54 characters this is the longest key in the file. It is the only key whose text
            // goes beyond the class name instead of matching it or trimming it.
            tCore.action = "CommandUpdateFamiliesFromLibraryWithSmartFamilyBrowser";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// The key matches the class name exactly.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandUpdateFamiliesFromModifyForm : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // ModifyForm in this key sets it apart from the FromLibrary key above, and these two
            // strings are the only thing that tells the two update paths apart.
            tCore.action = "CommandUpdateFamiliesFromModifyForm";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Starts the external family browser. The key drops the Command prefix.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandFamilyBrowser : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // ProjectFamilyBrowser, FamilyBrowser and InternalFamilyBrowser all end in
            // FamilyBrowser, but they are three distinct keys sent by three different classes in
            // this file.
            tCore.action = "FamilyBrowser";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Opens the internal family browser. The key drops the Command prefix.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandInternalFamilyBrowser : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // Internal is only part of the key string here. The wrapper sets up Core exactly as
            // CommandFamilyBrowser does.
            tCore.action = "InternalFamilyBrowser";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Opens the browser's library options. The key drops the Command prefix.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandBrowserOptions : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            // The options stay available with any selection, because the arguments are not
            // inspected.
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // BrowserOptions follows the same drop-the-prefix pattern as FamilyBrowser and
            // InternalFamilyBrowser.
            tCore.action = "BrowserOptions";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

    /// <summary>
    /// Exports the active view as the image for sale. The key drops the Command prefix.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class CommandExportImageForSell : IExternalCommand, IExternalCommandAvailability, ISmartRevitAppWithResult
    {
        #region Methods

        // Public Shared Functions ---------------------------------------------

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            return Start(commandData.Application);
        }

        public bool IsCommandAvailable(UIApplication applicationData,
            CategorySet selectedCategories)
        {
            return true;
        }

        public Result Start(UIApplication UiApp)
        {
            Core.Core tCore = new Core.Core();
            tCore.uiApp = UiApp;
            // Like every command here, this export runs through a new Core with an empty
            // actionParam. Nothing about what to export is chosen in this wrapper.
            tCore.action = "ExportImageForSell";
            tCore.actionParam = "";
            tCore.Start();
            return tCore.Result;
        }

        #endregion

    }

}
