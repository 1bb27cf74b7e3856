/*
 * Maps one 32-bit pixel to four bytes at offsets 0 to 3 in blue, green, red, alpha order, matching
 * a BGRA buffer read byte by byte.
 */
using System.Runtime.InteropServices;

namespace CariVu.ImageProcessing
{

    [StructLayout(LayoutKind.Explicit)]
    public struct PixelLayoutBGRA
    {
        // ReSharper disable once InconsistentNaming
        public const int SizeOf = 4;

        [FieldOffset(0)]
        public byte B;
        [FieldOffset(1)]
        public byte G;
        [FieldOffset(2)]
        public byte R;
        [FieldOffset(3)]
        public byte A;
    }
}
