using Autodesk.Revit.UI;

namespace EldeMex.Menu
{
    /// <summary>
    /// A ribbon panel of an add-in: its id and title, and the host's panel once MenuCreator has made it.
    /// </summary>
    public class Panel
    {
        public Panel(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public RibbonPanel CreatedPanel { get; internal set; }
    }
}
