using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;

using OfficeOpenXml;

namespace BraveNo.Revit.ExcelReader
{
    /// <summary>
    /// An .xlsx workbook opened for reading, with the theme part that EPPlus does not expose.
    /// </summary>
    public class EReaderWorkbook : IDisposable
    {
        public EReaderWorkbook(string path)
        {
            Package = new ExcelPackage(new FileInfo(path));
            using (var zip = ZipFile.OpenRead(path))
            {
                var themeEntry = zip.Entries.FirstOrDefault(x => x.FullName.StartsWith("xl/theme/", StringComparison.OrdinalIgnoreCase));
                if (themeEntry != null)
                {
                    ThemesXml = new XmlDocument();
                    using (var stream = themeEntry.Open())
                    {
                        ThemesXml.Load(stream);
                    }
                }
            }
        }

        public ExcelPackage Package { get; }

        /// <summary>
        /// The workbook's theme XML; null when the file has none.
        /// </summary>
        public XmlDocument ThemesXml { get; }

        public EReaderWorksheet GetWorksheet(string name)
        {
            var sheet = Package.Workbook.Worksheets[name];
            return sheet == null ? null : new EReaderWorksheet(this, sheet);
        }

        public void Dispose()
        {
            Package.Dispose();
        }
    }

    public class EReaderWorksheet
    {
        public EReaderWorksheet(EReaderWorkbook workbook, ExcelWorksheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
        }

        public EReaderWorkbook Workbook { get; }

        public ExcelWorksheet Sheet { get; }

        public EReaderRange GetRange(string address) => new EReaderRange(this, Sheet.Cells[address]);
    }

    /// <summary>
    /// A cell range of a worksheet read with EPPlus.
    /// </summary>
    public class EReaderRange
    {
        public EReaderRange(EReaderWorksheet worksheet, ExcelRange range)
        {
            Worksheet = worksheet;
            Range = range;
        }

        public EReaderWorksheet Worksheet { get; }

        public ExcelRange Range { get; }

        public OfficeOpenXml.Style.ExcelStyle Style => Range.Style;
    }
}
