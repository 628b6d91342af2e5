/*
 * Window that draws a line through DrawUtils between two points typed by the user, using a
 * DocumentContainer for the transaction. Clicking draw builds each point either from one
 * comma-separated text box or from three separate coordinate boxes. It then draws, regenerates,
 * commits and closes.
 */
using System.Windows;
using System.Windows.Controls;
using BraveNo.Geometry;
using Autodesk.Revit.DB;

namespace BraveNo.Revit.CutOpeningPro.TestUtils.UI
{
    public partial class DrawLine : Window
    {
        private ElementExtentions.DocumentContainer _docH;
        public DrawLine(ElementExtentions.DocumentContainer docH)
        {
            _docH = docH;
            InitializeComponent();
        }

        private void BtDraw_OnClick(object sender, RoutedEventArgs e)
        {
            XYZ startPoint = null;
            XYZ endPoint = null;

            // The combined box wins when it holds any non-blank text; for example, "1, 2.5, 0"
            // gives XYZ(1, 2.5, 0). Empty entries are dropped, and components past the third are
            // ignored.
            if (!string.IsNullOrWhiteSpace(StartTb.Text))
            {
                var values = StartTb.Text.Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

                // Parsed with double.Parse and the current culture, so the decimal separator
                // follows the user's regional settings.
                var xcoord = double.Parse(values[0].Trim());
                var ycoord = double.Parse(values[1].Trim());
                var zcoord = double.Parse(values[2].Trim());
                startPoint = new XYZ(xcoord,ycoord,zcoord);
            }
            else
            {
                var xcoord = double.Parse(sX.Text);
                var ycoord = double.Parse(sY.Text);
                var zcoord = double.Parse(sZ.Text);
                startPoint = new XYZ(xcoord, ycoord, zcoord);
            }

            if (!string.IsNullOrWhiteSpace(EndTb.Text))
            {
                var values = EndTb.Text.Split(new[] {","}, System.StringSplitOptions.RemoveEmptyEntries);

                var xcoord = double.Parse(values[0].Trim());
                var ycoord = double.Parse(values[1].Trim());
                var zcoord = double.Parse(values[2].Trim());
                endPoint = new XYZ(xcoord, ycoord, zcoord);
            }
            else
            {
                var xcoord = double.Parse(eX.Text);
                var ycoord = double.Parse(eY.Text);
                var zcoord = double.Parse(eZ.Text);
                endPoint = new XYZ(xcoord, ycoord, zcoord);
            }

            if (startPoint!=null && endPoint != null)
            {
                // Drawing happens inside a transaction, and regenerating before the commit updates
                // the document before the window closes.
                _docH.StartTransaction("draw");
                DrawUtils.DrawLine(_docH.Doc, startPoint, endPoint);
                _docH.RegenerateDocument();
                _docH.CommitTransaction(false, false);

                this.Close();
            }


        }
    }
}
