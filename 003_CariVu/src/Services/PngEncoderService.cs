using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CariVu.Services
{
    /// <summary>
    /// Writes bitmaps as PNG. When the practice preferences ask for PNGs without an alpha channel,
    /// images with one are written as 24-bit BGR. Without preferences (null), images are written
    /// as they are.
    /// </summary>
    public class PngEncoderService : IImageEncoderService
    {
        private readonly IPreferencesService _preferences;

        public PngEncoderService(IPreferencesService preferences)
        {
            _preferences = preferences;
        }

        public void Save(BitmapSource source, string path)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                Save(source, stream);
            }
        }

        public void Save(BitmapSource source, Stream stream)
        {
            var withoutAlpha = _preferences?.BangLibPreferences?.SavePngWithoutAlphaChannel == true;
            if (withoutAlpha && HasAlpha(source.Format))
            {
                source = new FormatConvertedBitmap(source, PixelFormats.Bgr24, null, 0);
            }

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            encoder.Save(stream);
        }

        private static bool HasAlpha(PixelFormat format)
        {
            return format == PixelFormats.Bgra32 || format == PixelFormats.Pbgra32 || format == PixelFormats.Prgba64
                   || format == PixelFormats.Rgba64 || format == PixelFormats.Prgba128Float || format == PixelFormats.Rgba128Float;
        }
    }
}
