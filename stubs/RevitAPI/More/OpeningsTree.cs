// Stand-in for the host API (Revit): a geometry instance's placement.
namespace Autodesk.Revit.DB
{
    public partial class GeometryInstance
    {
        /// <summary>The instance's placement in the model.</summary>
        public Transform Transform { get; set; } = Transform.Identity;
    }
}
