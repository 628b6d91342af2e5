using System.Windows.Controls;

namespace BraveNo.Revit.CutOpeningPro.Forms.StructuralOpening.Views
{
    /// <summary>
    /// The expansion setting of the structural openings: an opening extended down to the structural wall's base.
    /// </summary>
    public partial class OpeningBottomOffsetView : UserControl
    {
        public OpeningBottomOffsetView()
        {
            InitializeComponent();
        }
    }
}
