using System.Windows.Media.Imaging;

namespace CariVu.Algorithm.Utility
{
    /// <summary>
    /// Conversions between WPF images and raw pixel buffers; the Bitmap conversions are in
    /// Dental.Acquisition.Camera.BitmapExtensions.
    /// </summary>
    public static class Converter
    {
        /// <summary>
        /// The pixels top row first, in the source's own format, rows not padded.
        /// </summary>
        public static byte[] ImageSourceToByteArray(BitmapSource source)
        {
            var stride = (source.PixelWidth * source.Format.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * source.PixelHeight];
            source.CopyPixels(pixels, stride, 0);
            return pixels;
        }
    }
}
