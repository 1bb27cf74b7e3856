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
        /// The integer Rect of WindowPlacement.cs (CariVu.Utilities), matching the native RECT; the
        /// Point fields above are likewise that file's integer Point, matching the native POINT.
        /// </summary>
        public Rect normalPosition;
    }
}
