using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.Revit.DB;

using BraveNo.Revit.UnitUtilities;

namespace BraveNo.Revit.Extentions.Forms
{
    /// <summary>
    /// Browses the family types of categories (by default the windows and doors the structural
    /// openings are):
    /// fills a tree with the families and their types and names new types by their sizes.
    /// </summary>
    public class CategoryBrowserController
    {
        public List<BuiltInCategory> Categories { get; set; } = new List<BuiltInCategory> { BuiltInCategory.OST_Windows, BuiltInCategory.OST_Doors };

        /// <summary>
        /// The families of the categories as nodes, their types as child nodes tagged with the
        /// FamilySymbol, both sorted by name.
        /// </summary>
        public void FillTree(TreeView tree, Document doc)
        {
            tree.Nodes.Clear();
            var symbols = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => Categories.Contains(s.BuiltInCategory));
            foreach (var family in symbols.GroupBy(s => s.FamilyName).OrderBy(g => g.Key))
            {
                TreeNode familyNode = tree.Nodes.Add(family.Key);
                foreach (FamilySymbol symbol in family.OrderBy(s => s.Name))
                {
                    familyNode.Nodes.Add(new TreeNode(symbol.Name) { Tag = symbol });
                }
            }
            tree.ExpandAll();
        }

        /// <summary>
        /// A type name of the width and height in the project's length units, e.g. "1000 x 1200";
        /// a number is added while the family has a type of that name.
        /// </summary>
        public static string FormatDefaultName(FamilySymbol symbol, Family family, Document doc, double width, double height)
        {
            string name = MyUnit.ConvertFromApiToVisibleStringValue(width, doc, UnitType.UT_Length) + " x "
                + MyUnit.ConvertFromApiToVisibleStringValue(height, doc, UnitType.UT_Length);
            var names = new HashSet<string>(new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .Where(s => s.FamilyName == (family?.Name ?? symbol.FamilyName)).Select(s => s.Name));
            string result = name;
            for (int number = 1; names.Contains(result); number++)
            {
                result = name + " " + number;
            }
            return result;
        }
    }
}
