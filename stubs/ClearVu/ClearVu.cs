// Stand-in for the ClearVu image filter library (not to be had): the image buffer and the three
// filters the project's ImageProcessing calls, each a plain contrast stretch of an 8-bit gray
// image in place. Classic stretches the image's Black..White window, Advanced the window between
// the 1st and 99th percentile of its histogram, SimpleSmall its darkest..brightest pixel.
using System;

namespace ClearVu
{
    public class ClearVuImage
    {
        public int Height { get; set; }
        public int Width { get; set; }
        public int BitsPerPixel { get; set; }
        public bool IsGray { get; set; }

        /// <summary>
        /// Bytes per row.
        /// </summary>
        public int WBys { get; set; }

        public int Black { get; set; }
        public int White { get; set; }
        public byte[] Data { get; set; }
    }

    public class CClearVu
    {
        public void ClearVuClassic(ClearVuImage image)
        {
            Stretch(image, image.Black, image.White);
        }

        public void ClearVuAdvanced(ClearVuImage image)
        {
            var histogram = Histogram(image);
            Stretch(image, Percentile(histogram, 0.01), Percentile(histogram, 0.99));
        }

        public void ClearVuSimpleSmall(ClearVuImage image)
        {
            var histogram = Histogram(image);
            Stretch(image, Array.FindIndex(histogram, count => count > 0), Array.FindLastIndex(histogram, count => count > 0));
        }

        /// <summary>
        /// Maps low..high linearly onto 0..255, clipping outside; an empty window changes nothing.
        /// </summary>
        private static void Stretch(ClearVuImage image, int low, int high)
        {
            if (image.BitsPerPixel != 8 || low < 0 || high <= low)
            {
                return;
            }

            var map = new byte[256];
            for (var value = 0; value < 256; value++)
            {
                map[value] = (byte) Math.Max(0, Math.Min(255, (value - low) * 255 / (high - low)));
            }

            ForEachPixel(image, index => image.Data[index] = map[image.Data[index]]);
        }

        private static int[] Histogram(ClearVuImage image)
        {
            var histogram = new int[256];
            if (image.BitsPerPixel == 8)
            {
                ForEachPixel(image, index => histogram[image.Data[index]]++);
            }

            return histogram;
        }

        private static int Percentile(int[] histogram, double fraction)
        {
            var total = 0L;
            foreach (var count in histogram)
            {
                total += count;
            }

            var seen = 0L;
            for (var value = 0; value < 256; value++)
            {
                seen += histogram[value];
                if (seen > total * fraction)
                {
                    return value;
                }
            }

            return 255;
        }

        private static void ForEachPixel(ClearVuImage image, Action<int> action)
        {
            for (var y = 0; y < image.Height; y++)
            {
                for (var x = 0; x < image.Width; x++)
                {
                    action(y * image.WBys + x);
                }
            }
        }
    }
}
