/*
 * Revit command for inserting or updating fire dampers. A new Core receives the UI application,
 * message and element set plus the action "commandInsertUpdateFireDampers"; Start runs it, and
 * Core's message and Result are passed back to Revit.
 */
using Ac.Products;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class CommandInsertUpdateFireDampers : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core _core = new Core();
            _core.uiApp = commandData.Application;
            _core.message = message;
            _core.elements = elements;

            // This action name starts in lower case while several sibling commands use upper case;
            // it must match Core's expectation exactly.
            _core.action = "commandInsertUpdateFireDampers";
            _core.actionParam = string.Empty;

            _core.Start();

            message = _core.message;
            return _core.Result;
        }

        /// <summary>
        /// Always available, whatever the document or selection.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
