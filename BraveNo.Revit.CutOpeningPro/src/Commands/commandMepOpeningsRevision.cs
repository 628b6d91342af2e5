using Ac.Products;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BraveNo.Revit.CutOpeningPro.Commands
{
    /// <summary>
    /// The class and action are named revision while the file is named update. Core sees only the
    /// action string.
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

            // Dispatch key for Core, written in lowercase camel case. It must match exactly.
            _core.action = "commandMepOpeningsRevision";
            _core.actionParam = string.Empty;

            _core.Start();

            message = _core.message;
            return _core.Result;
        }

        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
        {
            return true;
        }
    }
}
