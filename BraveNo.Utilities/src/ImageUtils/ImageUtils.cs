using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BraveNo.Utilities
{
    public static class ImageUtils
    {
        /// <summary>
        /// The image as a WPF image source (PNG-encoded, so transparency stays).
        /// </summary>
        public static ImageSource BitmapToImageSource(System.Drawing.Image image)
        {
            if (image == null)
            {
                return null;
            }
            var stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);
            stream.Position = 0;
            var source = new BitmapImage();
            source.BeginInit();
            source.StreamSource = stream;
            source.CacheOption = BitmapCacheOption.OnLoad;
            source.EndInit();
            source.Freeze();
            return source;
        }

        public static ImageSource ConvertImageSource(Bitmap bitmap)
        {
            return BitmapToImageSource(bitmap);
        }

        /// <summary>
        /// Replaces the image with a copy that carries the badge in its lower right quarter.
        /// </summary>
        public static void AddUpdateImage(ref System.Drawing.Image image, System.Drawing.Image badge)
        {
            var result = new Bitmap(image);
            using (var g = Graphics.FromImage(result))
            {
                int w = result.Width / 2, h = result.Height / 2;
                g.DrawImage(badge, new Rectangle(result.Width - w, result.Height - h, w, h));
            }
            image = result;
        }

        /// <summary>
        /// Scales the image saved by the dialog into a white size x size square, centred, and
        /// writes it back as JPEG.
        /// </summary>
        public static void CreateImageWithNewSize(SaveFileDialog dialog, int size)
        {
            string path = dialog.FileName;
            Bitmap square = new Bitmap(size, size);
            using (var source = System.Drawing.Image.FromFile(path))
            using (var g = Graphics.FromImage(square))
            {
                double scale = (double)size / System.Math.Max(source.Width, source.Height);
                int w = (int)(source.Width * scale), h = (int)(source.Height * scale);
                g.Clear(System.Drawing.Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(source, (size - w) / 2, (size - h) / 2, w, h);
            }
            square.Save(path, ImageFormat.Jpeg);
            square.Dispose();
        }
    }
}
