/*
 * Converts between GDI+ Bitmap and WPF BitmapSource in both directions, by three routes: a GDI
 * handle, a direct pixel buffer copy, or an encoded round trip through a memory stream. The
 * pixel-copy routes rely on the two ConvertPixelFormat maps, which cover a few 24- and 32-bit
 * formats, plus 8-bit indexed in one direction only. The two Bitmap-to-BitmapSource copy routes
 * also count calls and force a generation-0 collection at intervals.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// Countdown shared by both counting conversions; it always stays within 0 to 255.
        /// </summary>
        private static uint _collect;

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        public static BitmapSource ToBitmapSourceUsingGdiInterop(this Bitmap bitmap)
        {
            Collect();
            // GetHbitmap creates a GDI handle that must be freed; the finally frees it even when
            // the WPF conversion throws.
            var hbitmap = bitmap.GetHbitmap();

            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                if (hbitmap != IntPtr.Zero)
                {
                    DeleteObject(hbitmap);
                }
            }
        }

        private static void Collect()
        {
            // Starting from 0, the first call gives 255 and the 256th gives 0, so a generation-0
            // collection runs once every 256 conversions before the count wraps back to 255.
            _collect = (_collect - 1) & 0xFF;
            if (_collect == 0)
            {
                GC.Collect(0);
            }
        }

        public static BitmapSource ToBitmapSourceUsingPixelCopy(this Bitmap bitmap)
        {
            // The call is counted even when the bitmap is null, which returns null.
            Collect();
            if (bitmap == null)
            {
                return null;
            }

            BitmapData srcData = null;
            try
            {
                var rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                // Bits are locked in the bitmap's own format and handed to WPF as they are; the
                // buffer size is Stride times Height, e.g. 1280 pixels at 24 bits gives a stride
                // of 3840 and 720 rows give 2,764,800 bytes.
                srcData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, bitmap.PixelFormat);
                return BitmapSource.Create(bitmap.Width,
                                           bitmap.Height,
                                           bitmap.HorizontalResolution,
                                           bitmap.VerticalResolution,
                                           ConvertPixelFormat(bitmap.PixelFormat),
                                           GetBitmapPalette(bitmap),
                                           srcData.Scan0,
                                           srcData.Stride * bitmap.Height,
                                           srcData.Stride);
            }
            catch
            {
                // Any failure returns null instead of throwing; the finally still unlocks the
                // bits.
                return null;
            }
            finally
            {
                if (srcData != null)
                {
                    bitmap.UnlockBits(srcData);
                }
            }
        }

        public static BitmapSource ToBitmapSourceUsingBitmapSave(this Bitmap bitmap, ImageFormat format)
        {
            //Converting BMP Bitmap to BitmapSource with passing reference to MemoryStream.
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, format);
                ms.Position = 0;
                var imageSource = new BitmapImage();
                imageSource.BeginInit();
                imageSource.StreamSource = ms;
                // OnLoad decodes the whole stream during EndInit, so the image stays valid after
                // the stream is disposed; it is not frozen here.
                imageSource.CacheOption = BitmapCacheOption.OnLoad;
                imageSource.EndInit();
                return imageSource;
            }
        }

        private static BitmapPalette GetBitmapPalette(Image image)
        {
            if (image.Palette.Entries.Length == 0)
            {
                // A null palette is passed for images without palette entries.
                return null;
            }

            return new BitmapPalette(image.Palette.Entries.Select(entry => System.Windows.Media.Color.FromArgb(entry.A, entry.R, entry.G, entry.B)).ToList());
        }

        private static System.Windows.Media.PixelFormat ConvertPixelFormat(PixelFormat sourceFormat)
        {
            switch (sourceFormat)
            {
                case PixelFormat.Format24bppRgb:
                    return System.Windows.Media.PixelFormats.Bgr24;

                case PixelFormat.Format32bppArgb:
                    return System.Windows.Media.PixelFormats.Bgra32;

                case PixelFormat.Format32bppRgb:
                    return System.Windows.Media.PixelFormats.Bgr32;

                case PixelFormat.Format32bppPArgb:
                    return System.Windows.Media.PixelFormats.Pbgra32;

                case PixelFormat.Format8bppIndexed:
                    return System.Windows.Media.PixelFormats.Indexed8;
                default:
                    // Any other GDI+ format maps to the default WPF format value.
                    return default(System.Windows.Media.PixelFormat);
            }
        }

        private static PixelFormat ConvertPixelFormat(System.Windows.Media.PixelFormat sourceFormat)
        {
            if (sourceFormat == System.Windows.Media.PixelFormats.Bgr24)
            {
                return PixelFormat.Format24bppRgb;
            }

            if (sourceFormat == System.Windows.Media.PixelFormats.Bgra32)
            {
                return PixelFormat.Format32bppArgb;
            }
            if (sourceFormat == System.Windows.Media.PixelFormats.Bgr32)
            {
                return PixelFormat.Format32bppRgb;
            }

            if (sourceFormat == System.Windows.Media.PixelFormats.Pbgra32)
            {
                return PixelFormat.Format32bppPArgb;
            }

            // Indexed8 and every other format have no mapping back and give Undefined.
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// The stream is disposed on return, so the returned Bitmap is a copy that does not
        /// depend on it; GDI+ Bitmaps normally need their stream kept open.
        /// </summary>
        public static Bitmap ToBitmapUsingBmpBitmapEncoder(this BitmapSource image)
        {
            using (var outStream = new MemoryStream())
            {
                var encoder = new BmpBitmapEncoder { Frames = { BitmapFrame.Create(image) } };
                encoder.Save(outStream);

                using (var streamBitmap = new Bitmap(outStream))
                {
                    // The copy detaches the pixels from outStream before the stream and
                    // streamBitmap are disposed.
                    return new Bitmap(streamBitmap);
                }
            }
        }

        public static Bitmap ToBitmapUsingPixelCopy(this BitmapSource image)
        {
            var format = ConvertPixelFormat(image.Format);

            var bitmap = new Bitmap(image.PixelWidth, image.PixelHeight, format);

            var bitmapData = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                ImageLockMode.WriteOnly,
                format);

            // Int32Rect.Empty copies the whole image into the locked buffer, sized with the GDI+
            // stride; the caller owns the returned Bitmap.
            image.CopyPixels(Int32Rect.Empty,
                bitmapData.Scan0,
                bitmapData.Height * bitmapData.Stride,
                bitmapData.Stride);

            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }
    }
}
