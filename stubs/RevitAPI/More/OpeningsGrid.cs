// Stand-in for the host's API (Revit): the section box of a 3D view.
namespace Autodesk.Revit.DB
{
    public partial class View3D : View
    {
        private BoundingBoxXYZ sectionBox;

        public View3D(Document document) : base(document) { }

        /// <summary>Sets and turns on the view's section box.</summary>
        public void SetSectionBox(BoundingBoxXYZ boundingBox) { sectionBox = boundingBox; }

        public BoundingBoxXYZ GetSectionBox() => sectionBox;
    }
}
