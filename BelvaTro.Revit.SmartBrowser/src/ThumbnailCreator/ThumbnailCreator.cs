using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace BelvaTro.Revit.SmartBrowser.ThumbnailCreator
{
    /// <summary>
    /// Makes a thumbnail of a file as the system shows it when the file holds no preview: the
    /// file's associated icon, centred on a canvas of the given size.
    /// </summary>
    public class ThumbnailCreator : IDisposable
    {
        private readonly Bitmap _canvas;

        public ThumbnailCreator(int width, int height)
        {
            _canvas = new Bitmap(width, height);
        }

        /// <summary>
        /// Writes the thumbnail of the file at path as a PNG at pngPath.
        /// </summary>
        public void CreateThumbnail(string path, string pngPath)
        {
            using (Icon icon = Icon.ExtractAssociatedIcon(path))
            using (Bitmap image = icon.ToBitmap())
            using (Graphics graphics = Graphics.FromImage(_canvas))
            {
                graphics.Clear(Color.White);
                graphics.DrawImage(image, (_canvas.Width - image.Width) / 2, (_canvas.Height - image.Height) / 2, image.Width, image.Height);
            }
            _canvas.Save(pngPath, ImageFormat.Png);
        }

        public void Dispose()
        {
            _canvas.Dispose();
        }
    }
}
