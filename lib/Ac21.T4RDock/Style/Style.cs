using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ac21.T4RDock.Style
{
    public static class ImageUtils
    {
        /// <summary>
        /// Converts a bitmap into a WPF image (PNG in memory).
        /// </summary>
        public static ImageSource BitmapToImageSource(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }

    /// <summary>
    /// Created once at startup so the dock's styles are loaded before its views.
    /// </summary>
    public class StylesHack
    {
    }

    /// <summary>
    /// The dock's ribbon icons. The images are not in the tree: blank placeholders stand in.
    /// </summary>
    public static class ImageResources
    {
        public static Bitmap About_32x32_ => new Bitmap(32, 32);
        public static Bitmap not_show__16x16_ => new Bitmap(16, 16);
        public static Bitmap not_show__32x32_ => new Bitmap(32, 32);
        public static Bitmap show__32x32_ => new Bitmap(32, 32);
    }
}

namespace Ac21.T4RDock.Style.ValidationUtils
{
    public static class EmailValidationUtils
    {
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;
            try
            {
                return new MailAddress(email).Address == email.Trim();
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }

    public static class RegionalInfoUtils
    {
        /// <summary>
        /// English names of the countries the system knows, sorted.
        /// </summary>
        public static List<string> CountryNames => CultureInfo.GetCultures(CultureTypes.SpecificCultures)
            .Select(c => { try { return new RegionInfo(c.Name).EnglishName; } catch { return null; } })
            .Where(n => n != null).Distinct().OrderBy(n => n).ToList();
    }
}
