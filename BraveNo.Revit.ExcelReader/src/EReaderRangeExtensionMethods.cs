/*
 * Answers two yes/no questions about a range's style: whether any border side is drawn and whether
 * the background fill resolves to a color.
 */
using BraveNo.Revit.ExcelReader.Style;

namespace BraveNo.Revit.ExcelReader
{
    public static class EReaderRangeExtensionMethods
    {
        public static bool HasBorder(this EReaderRange eCell)
        {
            // Sides are checked bottom, top, left, right, then diagonal. The first with non-blank
            // style text other than "None" returns true. A null anywhere in the chain counts as no
            // border.
            if (!string.IsNullOrWhiteSpace(eCell?.Style?.Border?.Bottom?.Style.ToString()) && eCell?.Style?.Border?.Bottom?.Style.ToString() != "None") return true;

            if (!string.IsNullOrWhiteSpace(eCell?.Style?.Border?.Top?.Style.ToString()) && eCell?.Style?.Border?.Top?.Style.ToString() != "None") return true;

            if (!string.IsNullOrWhiteSpace(eCell?.Style?.Border?.Left?.Style.ToString()) && eCell?.Style?.Border?.Left?.Style.ToString() != "None") return true;

            if (!string.IsNullOrWhiteSpace(eCell?.Style?.Border?.Right?.Style.ToString()) && eCell?.Style?.Border?.Right?.Style.ToString() != "None") return true;

            if (!string.IsNullOrWhiteSpace(eCell?.Style?.Border?.Diagonal?.Style.ToString()) && eCell?.Style?.Border?.Diagonal?.Style.ToString() != "None") return true;

            return false;
        }

        public static bool HasFillColor(this EReaderRange eCell)
        {
            string backgroundColorRgb = eCell?.Style?.Fill?.BackgroundColor?.Rgb;
            // If the theme lookup throws, the exception is dropped and the direct RGB value,
            // possibly blank, decides the result.
            try
            {
                // 無填色 那就看有沒有theme
                if (string.IsNullOrWhiteSpace(backgroundColorRgb) &&
                    !string.IsNullOrWhiteSpace(eCell.Style.Fill.BackgroundColor.Theme) &&
                    eCell.Worksheet.Workbook.ThemesXml != null)
                {
                    // The theme and tint are used only when there is no direct RGB and the
                    // workbook has theme XML.
                    backgroundColorRgb = eCell.Worksheet.Workbook.CalculateRGB(eCell.Style.Fill.BackgroundColor.Theme, eCell.Style.Fill.BackgroundColor.Tint);
                }


            }
            catch { }
            return !string.IsNullOrWhiteSpace(backgroundColorRgb);

        }


    }
}
