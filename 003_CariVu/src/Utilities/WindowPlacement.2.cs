using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using Point = System.Drawing.Point;

namespace CariVu.Utilities
{
    /// <summary>
    /// Laid out in sequence to match the Win32 WINDOWPLACEMENT layout when it is passed to native
    /// code.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Windowplacement
    {
        /// <summary>
        /// The native API expects this to be set to the size of the structure before a call.
        /// </summary>
        public Int32 length;
        public Int32 flags;
        public Int32 showCmd;
        public Point minPosition;
        public Point maxPosition;
        /// <summary>
        /// This is a WPF Rect, which holds doubles, not the integer RECT used by native code.
        /// </summary>
        public Rect normalPosition;
    }
}
