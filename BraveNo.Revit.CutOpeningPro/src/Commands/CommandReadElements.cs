/*
 * Revit command for the read elements action. It fills a new Core with the UI application, message
 * and element set, sets the action "commandReadElements", runs Start and returns Core's message
 * and Result to Revit.
 */
using Ac.Products;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class CommandReadElements : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core _core = new Core();
            _core.uiApp = commandData.Application;
            _core.message = message;
            _core.elements = elements;

            // Core decides what to do from this name alone; the empty actionParam means no extra
            // option.
            _core.action = "commandReadElements";
            _core.actionParam = string.Empty;

            _core.Start();

            message = _core.message;
            // Revit uses this Result; Core is expected to have set it during Start.
            return _core.Result;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
