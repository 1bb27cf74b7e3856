/*
 * Fluent processing pipeline for still images. A StartProcessing method copies the thumbnail or
 * full-size bitmap into a ClearVu working buffer, each Apply step changes that buffer in place and
 * returns the same object so calls chain, and GetResult wraps the buffer in a new frozen bitmap.
 * Steps run in the order the caller chains them, and their effects stack. When the chosen bitmap
 * is missing, every step does nothing and GetResult returns null.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using CariVu.Algorithm.Utility;
using CariVu.Model.Media;

namespace CariVu.ImageProcessing
{
    public static class CariVuImageExtensions
    {
        public static ICariVuImageProcessing StartProcessingThumbnail(this IStillImage image)
        {
            // A preview of any other ImageSource type turns into null through the as cast, so that
            // pipeline produces no result.
            var s = image.PreviewImageSource as BitmapSource;
            return new CariVuImageProcessing(image, s);
        }

        public static ICariVuImageProcessing StartProcessingFullImage(this IStillImage image)
        {
            return new CariVuImageProcessing(image, image.FullImageSource);
        }

        private class CariVuImageProcessing : ICariVuImageProcessing
        {
            private readonly IStillImage _image;
            private readonly ClearVu.ClearVuImage _img;
            private readonly BitmapSource _source;

            public CariVuImageProcessing(IStillImage image, BitmapSource source)
            {
                _image = image;
                _source = source;
                if (_source == null)
                {
                    return;
                }

                // WBys is the row length in bytes with no padding; 640 pixels at 24 bits give
                // 1920. Black and White fall back to 0 and 255 when the image has no properties.
                _img = new ClearVu.ClearVuImage
                {
                    Height = _source.PixelHeight,
                    Width = _source.PixelWidth,
                    BitsPerPixel = _source.Format.BitsPerPixel,
                    IsGray = _source.Format.BitsPerPixel == 8,
                    WBys = _source.PixelWidth * _source.Format.BitsPerPixel / 8,
                    Black = image.Properties?.Black ?? 0,
                    White = image.Properties?.White ?? 255,
                    Data = Converter.ImageSourceToByteArray(_source).ToArray(),
                };
            }

            /// <summary>
            /// With no properties the points default to (0,0) and (255,255), which LevelsTwoPoint
            /// treats as no change and skips. Pixel depths that LevelsTwoPoint does not handle make
            /// it throw ArgumentException.
            /// </summary>
            public ICariVuImageProcessing ApplyBrightnessContrast()
            {
                if (_img == null)
                {
                    return this;
                }

                ImageProcessor.LevelsTwoPoint(
                    _image.Properties?.X1 ?? 0,
                    _image.Properties?.Y1 ?? 0,
                    _image.Properties?.X2 ?? 255,
                    _image.Properties?.Y2 ?? 255,
                    _img);

                return this;
            }

            public ICariVuImageProcessing ApplyClearVu(bool applyClearVu, bool useClassic)
            {
                if (_img == null || _source == null)
                {
                    return this;
                }

                // ClearVu runs only when it is requested, the image supports it and the bitmap is
                // 8-bit gray; otherwise the buffer is left as it is. useClassic chooses the
                // classic algorithm over the advanced one.
                if (applyClearVu && _image.SupportsClearVu)
                {
                    if (_source.Format.BitsPerPixel == 8)
                    {
                        var cleaner = new ClearVu.CClearVu();
                        if (useClassic)
                        {
                            cleaner.ClearVuClassic(_img);
                        }
                        else
                        {
                            cleaner.ClearVuAdvanced(_img);
                        }
                    }
                }

                return this;
            }

            /// <summary>
            /// Same conditions as ApplyClearVu, but it runs the simple small-image variant and has
            /// no classic or advanced choice.
            /// </summary>
            public ICariVuImageProcessing ApplyClearVuSmall(bool applyClearVu)
            {
                if (_img == null || _source == null)
                {
                    return this;
                }

                if (applyClearVu && _image.SupportsClearVu)
                {
                    if (_source.Format.BitsPerPixel == 8)
                    {
                        var cleaner = new ClearVu.CClearVu();
                        cleaner.ClearVuSimpleSmall(_img);
                    }
                }

                return this;
            }

            /// <summary>
            /// Each call builds a fresh bitmap from the buffer's current bytes at 96 DPI, with the
            /// gray palette for 8-bit data. Freezing makes the result read-only and usable from
            /// other threads.
            /// </summary>
            public BitmapSource GetResult()
            {
                if (_img == null || _source == null)
                {
                    return null;
                }

                var _grayPalette = _source.Format.BitsPerPixel == 8 ? ImageProcessor.Palette : null;
                var r = BitmapSource.Create(_img.Width, _img.Height, 96, 96, _source.Format, _grayPalette, _img.Data, _img.WBys);

                r.Freeze();
                return r;
            }
        }
    }
}
