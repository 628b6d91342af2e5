using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BraveNo.Revit.Extentions.BIDGUI.UserControls;
using BraveNo.Revit.Extentions.BIDGUI.Utils;

namespace BraveNo.Revit.Extentions.BIDGUI.CommandsController
{
    /// <summary>
    /// Commands on grids of model elements: those that change elements need rows of elements of
    /// the active document (not linked, not read-only).
    /// </summary>
    public class BidDataCommandsController_Elements : BidDataCommandsController
    {
        public BidDataCommandsController_Elements() { }

        public BidDataCommandsController_Elements(UcBidData bidData) : base(bidData) { }

        protected override void EnableCommandsWhichRequireElementFromActiveDocument(List<DataGridViewRow> selectedRows, List<DataGridViewColumn> selectedColumns)
        {
            var infos = BidDataUtils.GetGridViewRowsElementInfos(selectedRows);
            bool fromActiveDocument = infos.Count > 0 && infos.All(ei => ei.Element != null && !ei.ReadOnly &&
                (BidData.DocumentHolder == null || !BidData.DocumentHolder.IsElementLinked(ei.Element)));
            EnableCommand(GlobalConstants.menuItemDeleteRows, fromActiveDocument);
            if (!fromActiveDocument)
                EnableCommand(GlobalConstants.menuItemChangeValue, false);
        }
    }
}
