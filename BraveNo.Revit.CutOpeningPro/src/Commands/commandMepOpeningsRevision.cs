/*
 * Revit command for the MEP openings revision action: it passes Revit's UI application, message
 * and element set into a new Core, sets actionParam to empty, runs Start and returns Core's
 * message and Result.
 */
using Ac.Products;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    /// <summary>
    /// Forwards to Core under the action string below; Core sees only that string.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class commandMepOpeningsRevision : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core _core = new Core();
            _core.uiApp = commandData.Application;
            _core.message = message;
            _core.elements = elements;

            _core.action = "commandMepOpeningsRevision";
            _core.actionParam = string.Empty;

            // All five fields are filled before Start, which is where the action runs.
            _core.Start();

            message = _core.message;
            return _core.Result;
        }

        /// <summary>
        /// Returns true for any document and selection, so Revit never greys out the button.
        /// </summary>
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
