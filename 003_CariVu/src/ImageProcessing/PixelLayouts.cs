/*
 * Three-byte pixel structs laid out in blue-green-red and Y-Cb-Cr byte order, so that pixel
 * buffers can be read through pointers, with conversions between the two color spaces. Chroma is
 * stored offset by 128, so a gray pixel has Cb = Cr = 128; white (255,255,255) converts to Y 255,
 * Cb 128, Cr 128 and back to (255,255,255).
 */
using System;
using System.Runtime.InteropServices;

namespace CariVu.ImageProcessing
{
    [StructLayout(LayoutKind.Explicit)]
    public struct PixelLayoutBGR
    {
        public const int SizeOf = 3;

        [FieldOffset(0)]
        public byte B;
        [FieldOffset(1)]
        public byte G;
        [FieldOffset(2)]
        public byte R;

        public static PixelLayoutBGR FromYCbCr(PixelLayoutYCbCr pixel)
        {
            PixelLayoutBGR result;

            // Each channel is clamped to 0..255 before rounding, because chroma far from 128 can
            // push it out of range.
            result.R = (byte)Math.Round(Math.Min(Math.Max(0, pixel.Y + 1.402 * (pixel.Cr - 128)), 255));
            result.G = (byte)Math.Round(Math.Min(Math.Max(0, pixel.Y - 0.344 * (pixel.Cb - 128) - 0.714 * (pixel.Cr - 128)), 255));
            result.B = (byte)Math.Round(Math.Min(Math.Max(0, pixel.Y + 1.772 * (pixel.Cb - 128)), 255));

            return result;
        }
    }

    [StructLayout(LayoutKind.Explicit)]
    public struct PixelLayoutYCbCr
    {
        public const int SizeOf = 3;

        [FieldOffset(0)]
        public byte Y;
        [FieldOffset(1)]
        public byte Cb;
        [FieldOffset(2)]
        public byte Cr;

        public static PixelLayoutYCbCr FromBGR(PixelLayoutBGR pixel)
        {
            PixelLayoutYCbCr result;
            // Math.Round rounds halves to even by default. The weights keep all three results
            // within 0..255 for any input, so no clamp is needed here.
            result.Y = (byte)Math.Round(0.299 * pixel.R + 0.587 * pixel.G + 0.114 * pixel.B + 0);
            result.Cb = (byte)Math.Round(-0.169 * pixel.R - 0.331 * pixel.G + 0.499 * pixel.B + 128);
            result.Cr = (byte)Math.Round(0.499 * pixel.R - 0.418 * pixel.G - 0.0813 * pixel.B + 128);

            return result;
        }
    }
}
