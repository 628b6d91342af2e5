using BraveNo.Revit.WPFStyles.Base;

namespace BraveNo.Common.Model
{
    /// <summary>
    /// An item shown by name and known by id; equal hash codes for equal ids.
    /// </summary>
    public class DisplayModel : BindableBase
    {
        public string Id { get; set; }
        public string Name { get; set; }

        public DisplayModel(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public override int GetHashCode()
        {
            return Id?.GetHashCode() ?? 0;
        }
    }

    public interface IConfigSelectionViewModel
    {
        string SelectedId { get; set; }
    }
}
