namespace BraveNo.CollectionExtensions.RangedCollection
{
    /// <summary>
    /// A row of a table of consecutive value ranges.
    /// </summary>
    public interface IRangeCollectionItem
    {
        double From { get; set; }

        double To { get; set; }
    }
}
