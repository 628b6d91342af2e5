using System.Windows.Controls;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.Views
{
    /// <summary>
    /// The join settings of the structural openings: door and window openings joined, auto join and its distance (feet).
    /// </summary>
    public partial class OpeningJoinView : UserControl
    {
        public OpeningJoinView()
        {
            InitializeComponent();
        }
    }
}
