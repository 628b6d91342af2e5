namespace BraveNo.ElementUtils
{
    /// <summary>
    /// How new family types are named: Name, then Separator, then a running symbol.
    /// </summary>
    public class NewTypeNaming
    {
        public string Name { get; set; }

        public string Separator { get; set; }
    }
}
