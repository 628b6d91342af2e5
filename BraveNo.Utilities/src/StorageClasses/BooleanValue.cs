namespace BraveNo.Utilities.StorageClasses
{
    /// <summary>
    /// A single flag kept as an XML file.
    /// </summary>
    public class BooleanValue
    {
        public bool Value { get; set; }
    }
}
