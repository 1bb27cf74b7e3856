/*
 * Applies a two-point gray-level curve to a ClearVu image buffer in place, and holds the shared
 * 256-level gray palette used when 8-bit buffers are turned back into bitmaps. LevelsTwoPoint
 * builds the lookup table with GrayOps and then maps 8-bit gray bytes directly. For BGR and BGRA
 * pixels it converts each pixel to YCbCr and maps only the luma, keeping chroma and alpha.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ClearVu;

namespace CariVu.ImageProcessing
{
    static class ImageProcessor
    {
        /// <summary>
        /// Index i holds the gray (i, i, i), so each 8-bit pixel value is displayed as its own
        /// brightness.
        /// </summary>
        public static readonly BitmapPalette Palette;

        static ImageProcessor()
        {
            var grayColors = new Color[256];
            for (var grayValue = 0; grayValue <= 255; grayValue++)
            {
                var value = (byte) grayValue;
                grayColors[grayValue] = Color.FromRgb(value, value, value);
            }

            Palette = new BitmapPalette(grayColors);
        }

        public static unsafe void LevelsTwoPoint(int lx, int ly, int ux, int uy, ClearVuImage img)
        {
            // When both points lie on the diagonal the table is the identity, so the work is
            // skipped; the defaults (0,0) and (255,255) take this path.
            if (lx == ly && ux == uy)
            {
                return;
            }

            var op = new int[256];

            GrayOps.CreateSplineGrayOp(ref op, lx, ly, ux, uy);
            // Pinning keeps the managed array from moving while raw pointers walk through it.
            fixed (byte* pd = img.Data)
            {
                if (img.IsGray)
                {
                    // 16-bit gray buffers are returned unchanged.
                    if (img.BitsPerPixel == 16)
                    {
                        // 16 bit image
                        return;
                    }

                    // 8 bit image
                    var wbyt = img.WBys;
                    // Every byte of every row is mapped, including any row padding that WBys
                    // covers.
                    var size = wbyt * img.Height;

                    for (var i = 0; i < size; i++)
                    {
                        pd[i] = (byte)op[pd[i]];
                    }
                }
                else
                {
                    switch (img.BitsPerPixel)
                    {
                        case PixelLayoutBGR.SizeOf*8:
                            // Each row start is taken from WBys, so row padding is skipped. The
                            // YCbCr round trip can shift a color by a rounding step even where the
                            // mapped Y is unchanged.
                            for (var y = 0; y < img.Height; y++)
                            {
                                var t = (PixelLayoutBGR*)(pd + img.WBys * y);
                                for (var x = 0; x < img.Width; x++)
                                {
                                    var ycbcr = PixelLayoutYCbCr.FromBGR(t[x]);
                                    ycbcr.Y = (byte)op[ycbcr.Y];
                                    t[x] = PixelLayoutBGR.FromYCbCr(ycbcr);
                                }
                            }
                            break;
                        case PixelLayoutBGRA.SizeOf*8:
                            for (var y = 0; y < img.Height; y++)
                            {
                                var t = (PixelLayoutBGRA*)(pd + img.WBys * y);
                                for (var x = 0; x < img.Width; x++)
                                {
                                    // Alpha is copied through unchanged; only B, G and R take part
                                    // in the YCbCr round trip.
                                    var tBgr = new PixelLayoutBGR
                                    {
                                        B = t[x].B,
                                        G = t[x].G,
                                        R = t[x].R,
                                    };

                                    var tYcbcr = PixelLayoutYCbCr.FromBGR(tBgr);
                                    tYcbcr.Y = (byte) op[tYcbcr.Y];

                                    tBgr = PixelLayoutBGR.FromYCbCr(tYcbcr);
                                    t[x] = new PixelLayoutBGRA
                                    {
                                        B = tBgr.B,
                                        G = tBgr.G,
                                        R = tBgr.R,
                                        A = t[x].A,
                                    };
                                }
                            }
                            break;
                        default:
                            // Any other color depth is rejected.
                            throw new ArgumentException();
                    }
                }
            }
        }
    }
}
