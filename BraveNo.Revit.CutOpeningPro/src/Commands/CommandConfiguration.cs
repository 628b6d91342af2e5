/*
 * Revit command for the configuration action. It copies Revit's UI application, message and
 * element set into a new Core, names the action "commandConfiguration", runs Start and hands
 * Core's message and Result back to Revit.
 */
using Ac.Products;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    [Transaction(TransactionMode.Manual)]
    public class CommandConfiguration : IExternalCommand, IExternalCommandAvailability
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            Core _core = new Core();
            _core.uiApp = commandData.Application;
            _core.message = message;
            _core.elements = elements;

            // Core chooses its work from this string, so its spelling and case must match what
            // Core expects.
            _core.action = "commandConfiguration";
            _core.actionParam = string.Empty;

            _core.Start();

            // message is a ref parameter, so text Core wrote reaches Revit, which shows it when
            // the result is Failed.
            message = _core.message;
            return _core.Result;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
