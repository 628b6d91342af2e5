using System.Data;
using System.IO;
using System.Windows.Forms;

using OfficeOpenXml;

namespace BraveNo.Revit.Extentions.Export
{
    /// <summary>
    /// Writes a table to an Excel workbook the user names (one sheet, column names in the first row).
    /// </summary>
    public static class Excel
    {
        public static void ExportToExcel(DataTable dataTable)
        {
            using (var dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", DefaultExt = "xlsx" })
            {
                if (dialog.ShowDialog() != DialogResult.OK) return;
                ExportToExcel(dataTable, dialog.FileName);
            }
        }

        public static void ExportToExcel(DataTable dataTable, string path)
        {
            using (var package = new ExcelPackage())
            {
                package.Workbook.Worksheets.Add(string.IsNullOrEmpty(dataTable.TableName) ? "Sheet1" : dataTable.TableName)
                    .Cells["A1"].LoadFromDataTable(dataTable, true);
                package.SaveAs(new FileInfo(path));
            }
        }
    }
}
