// Stand-in for AutoCAD.Extensions.UI.Utilities.ToImageSource: a bitmap (as resources hold them) as a WPF
// image, through its PNG form.
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoCAD.Extensions.UI.Utilities
{
    public static class BitmapExtensions
    {
        public static ImageSource ToImageSource(this Bitmap bitmap)
        {
            var stream = new System.IO.MemoryStream();
            bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
            stream.Position = 0;
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = stream;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }
    }
}
