/*
 * Captures a Revit element's category id and name in a serializable form. A null element, a
 * missing category or any exception leaves Id at zero and Name null.
 */
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.Models.Categories
{
    public class CategoryInfo
    {
        public int Id;
        public string Name;

        public CategoryInfo()
        {

        }

        public CategoryInfo(Element e)
        {
            try
            {
                if (e is not null && e.Category is not null)
                {
                    Id = e.Category.Id.IntegerValue;
                    Name = e.Category.Name;
                }
            }
            catch
            {

            }
        }

    }
}
