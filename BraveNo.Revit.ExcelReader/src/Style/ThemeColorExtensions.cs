using System;
using System.Globalization;
using System.Xml;

namespace BraveNo.Revit.ExcelReader.Style
{
    public static class ThemeColorExtensions
    {
        /// <summary>
        /// The RGB ("FFRRGGBB") of theme colour index theme, lightened or darkened by tint
        /// (-1..1) as spreadsheet programs do. Indexes 0-3 are light 1, dark 1, light 2, dark 2;
        /// then the accents and links in the theme's order.
        /// </summary>
        public static string CalculateRGB(this EReaderWorkbook workbook, string theme, decimal tint)
        {
            var scheme = workbook.ThemesXml.GetElementsByTagName("clrScheme", "http://schemas.openxmlformats.org/drawingml/2006/main")[0];
            var index = int.Parse(theme, CultureInfo.InvariantCulture);
            if (index < 4)
            {
                index ^= 1;
            }
            var colour = (XmlElement)scheme.ChildNodes[index];
            var value = (XmlElement)colour.FirstChild;
            var rgb = value.LocalName == "sysClr" ? value.GetAttribute("lastClr") : value.GetAttribute("val");

            double r = Convert.ToInt32(rgb.Substring(0, 2), 16) / 255.0;
            double g = Convert.ToInt32(rgb.Substring(2, 2), 16) / 255.0;
            double b = Convert.ToInt32(rgb.Substring(4, 2), 16) / 255.0;
            if (tint != 0)
            {
                ToHsl(r, g, b, out var h, out var s, out var l);
                var t = (double)tint;
                l = t < 0 ? l * (1 + t) : l * (1 - t) + t;
                FromHsl(h, s, l, out r, out g, out b);
            }
            return "FF" + ToHex(r) + ToHex(g) + ToHex(b);
        }

        private static string ToHex(double v) => ((int)Math.Round(v * 255)).ToString("X2");

        private static void ToHsl(double r, double g, double b, out double h, out double s, out double l)
        {
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            l = (max + min) / 2;
            h = s = 0;
            if (max == min)
            {
                return;
            }
            var d = max - min;
            s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
            if (max == r) h = (g - b) / d + (g < b ? 6 : 0);
            else if (max == g) h = (b - r) / d + 2;
            else h = (r - g) / d + 4;
            h /= 6;
        }

        private static void FromHsl(double h, double s, double l, out double r, out double g, out double b)
        {
            if (s == 0)
            {
                r = g = b = l;
                return;
            }
            var q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            var p = 2 * l - q;
            r = Hue(p, q, h + 1.0 / 3);
            g = Hue(p, q, h);
            b = Hue(p, q, h - 1.0 / 3);
        }

        private static double Hue(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }
    }
}
