/*
 * Renders a copy of a WPF bitmap with the watermark resource text drawn across its top. The bitmap
 * is drawn into a DrawingVisual, the yellow text is centred over it, and the visual is rasterised
 * into a new RenderTargetBitmap. The source bitmap is only read, and each call builds a fresh
 * image.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dental.Acquisition.Camera.Properties;

namespace Dental.Acquisition.Camera
{
    internal class WaterMarkAnnotation
    {
        private static readonly FontFamily DefaultFontFamily = new FontFamily("Arial");
        private readonly BitmapSource _bitmap;

        private readonly double _videoControlPaddingHeight = 5;

        public WaterMarkAnnotation(BitmapSource bitmap)
        {
            _bitmap = bitmap;
        }

        public BitmapSource DrawWaterMark()
        {
            var drawingVisual = new DrawingVisual();

            using (var drawingContext = drawingVisual.RenderOpen())
            {
                // The image fills a rectangle of its own size in device-independent units, so no
                // scaling is applied.
                drawingContext.DrawImage(_bitmap, new Rect(0, 0, _bitmap.Width, _bitmap.Height));

                var formattedText = new FormattedText(Resources.WaterMarkAnnotation_DrawWaterMark_Not_For_Clinical_Use,
                    System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                    new Typeface(DefaultFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 28,
                    Brushes.Yellow);
                // The text is centred horizontally, 5 units below the top: a 640-wide bitmap with
                // 200-wide text places it at x = 220.
                var point = new Point(_bitmap.Width / 2 - formattedText.Width / 2, _videoControlPaddingHeight);
                drawingContext.DrawText(formattedText, point);
            }

            // Width and Height are device-independent units, truncated to whole pixels at 96 DPI,
            // so a 96-DPI source keeps its pixel size.
            var renderTarget = new RenderTargetBitmap((int) _bitmap.Width, (int) _bitmap.Height, 96, 96,
                PixelFormats.Pbgra32);

            renderTarget.Render(drawingVisual);

            return renderTarget;
        }
    }
}
