/*
 * Pairs one extra DataColumn with the mapping elements listed under it; both are set through the
 * constructor and stay publicly settable.
 */
using System.Collections.Generic;
using System.Data;

namespace BraveNo.Revit.CutOpeningPro.Persistance.DampersMapping
{
    public class MappingColumnData
    {
        public DataColumn AdditionalColumn { get; set; }

        public List<MappingElementInfo> ElementsForColumn { get; set; }

        public MappingColumnData(
            DataColumn additionalColumn,
            List<MappingElementInfo> elementsForColumn)
        {
            AdditionalColumn = additionalColumn;
            ElementsForColumn = elementsForColumn;
        }
    }
}
