/*
 * Revit command for structural openings configuration. A new Core gets the UI application, message
 * and element set plus the action "CommandStructuralOpeningsConfig", Start runs it, and Core's
 * message and Result are returned to Revit through the ref message and return value.
 */
using Ac.Products;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class CommandStructuralOpeningsConfig : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core _core = new Core();
            _core.uiApp = commandData.Application;
            _core.message = message;
            _core.elements = elements;

            // The exact text, including case, is what routes Core to this action.
            _core.action = "CommandStructuralOpeningsConfig";
            _core.actionParam = string.Empty;

            _core.Start();

            message = _core.message;
            return _core.Result;
        }

        /// <summary>
        /// Returns true regardless of document or selection.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
