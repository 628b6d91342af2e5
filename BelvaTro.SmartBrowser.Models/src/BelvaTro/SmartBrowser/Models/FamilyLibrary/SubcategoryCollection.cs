namespace BelvaTro.SmartBrowser.Models.FamilyLibrary
{
    /// <summary>
    /// Subcategories to create in a family (kept in the library as an optional element).
    /// </summary>
    public class SubcategoryCollection
    {
    }
}
