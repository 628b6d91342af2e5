using System.Windows.Controls;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.Views
{
    /// <summary>
    /// The insertion settings of the structural openings: insert to all found walls, the farthest a structural wall may lie from the architectural one (feet).
    /// </summary>
    public partial class StructureDistanceControlView : UserControl
    {
        public StructureDistanceControlView()
        {
            InitializeComponent();
        }
    }
}
