/*
 * Builds 24-bit bitmaps from a per-pixel colour or grey function, and tests disc membership for
 * the shapes drawn in them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace CariVu.Algorithm.Tests
{
    /// <summary>
    /// Draws the test frames pixel by pixel, so shapes have exact edges.
    /// </summary>
    internal static class Frames
    {
        public static Bitmap Paint(int width, int height, Func<int, int, Color> colour)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // The row buffer is Stride long, so the padding at the end of each row is copied as
            // zero.
            var row = new byte[data.Stride];
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    var c = colour(x, y);
                    // Format24bppRgb stores each pixel as blue, green, red.
                    row[x * 3] = c.B;
                    row[x * 3 + 1] = c.G;
                    row[x * 3 + 2] = c.R;
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        public static Bitmap Grey(int width, int height, Func<int, int, int> level)
        {
            // The level function runs three times per pixel, so it must return the same value on
            // each call.
            return Paint(width, height, (x, y) => Color.FromArgb(level(x, y), level(x, y), level(x, y)));
        }

        public static bool InDisc(int x, int y, double centreX, double centreY, double radius)
        {
            // Points exactly on the circle count as inside.
            return (x - centreX) * (x - centreX) + (y - centreY) * (y - centreY) <= radius * radius;
        }
    }
}
