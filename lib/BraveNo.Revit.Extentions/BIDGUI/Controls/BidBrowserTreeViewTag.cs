namespace BraveNo.Revit.Extentions.BIDGUI.Controls
{
    /// <summary>
    /// Tag of a grouping node of a grid's tree: the grouped field, its value and the caption shown.
    /// </summary>
    public class BidBrowserTreeViewTag
    {
        public BidBrowserTreeViewTag()
        {
        }

        public BidBrowserTreeViewTag(string fieldName, object fieldValue, string caption = null)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
            Caption = caption;
        }

        public string FieldName { get; set; }

        public object FieldValue { get; set; }

        public string Caption { get; set; }
    }
}
