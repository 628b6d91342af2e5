using System.Windows;

namespace BraveNo.CommonControls.UI.ReportViews
{
    /// <summary>
    /// The processing report window (plain form).
    /// </summary>
    public partial class ProcessedElementsWithWarningsReportView : Window
    {
        public ProcessedElementsWithWarningsReportView()
        {
            InitializeComponent();
        }
    }
}
