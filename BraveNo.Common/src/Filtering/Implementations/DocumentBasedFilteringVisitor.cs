namespace BraveNo.Common.Filtering.Impplementations
{
    /// <summary>
    /// Marks a multi-value filter whose values are read from the documents' elements.
    /// </summary>
    public class DocumentBasedFilteringVisitor
    {
    }
}
