/*
 * Saves a window's size, position and show state as an XML string and restores it later. It uses
 * the Win32 GetWindowPlacement and SetWindowPlacement calls on a Windowplacement value serialized
 * with one shared XmlSerializer. The Window extension methods only fetch the handle and forward to
 * the IntPtr versions. Rect and Point are plain int structs laid out in the Win32 RECT and POINT
 * field order.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Xml;
using System.Xml.Serialization;
#pragma warning disable 649

namespace CariVu.Utilities
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public static class WindowPlacement
    {
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref Windowplacement lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out Windowplacement lpwndpl);

        private static readonly Encoding Encoding = new UTF8Encoding();
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Windowplacement));

        public static void SetPlacement(IntPtr windowHandle, string placementXml)
        {
            // Null or empty XML leaves the window where it is.
            if (string.IsNullOrEmpty(placementXml))
            {
                return;
            }

            var xmlBytes = Encoding.GetBytes(placementXml);

            try
            {
                Windowplacement placement;
                using (var memoryStream = new MemoryStream(xmlBytes))
                {
                    placement = (Windowplacement)Serializer.Deserialize(memoryStream);
                }

                // The API reads length to identify the structure, so it is set from the marshalled
                // size. Flags are cleared, and a saved minimized state (2) becomes normal (1), so
                // a restored window never opens minimized.
                placement.length = Marshal.SizeOf(typeof(Windowplacement));
                placement.flags = 0;
                placement.showCmd = placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd;
                SetWindowPlacement(windowHandle, ref placement);
            }
            catch (InvalidOperationException)
            {
                // Parsing placement XML failed. Fail silently.
            }
        }
        public static string GetPlacement(IntPtr windowHandle)
        {
            GetWindowPlacement(windowHandle, out var placement);

            using (var memoryStream = new MemoryStream())
            {
                using (var xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8))
                {
                    Serializer.Serialize(xmlTextWriter, placement);
                    // The bytes are taken while the writer is still open, then decoded with the
                    // class's UTF-8 encoding into the string that callers store.
                    byte[] xmlBytes = memoryStream.ToArray();
                    return Encoding.GetString(xmlBytes);
                }
            }
        }

        public static void SetPlacement(this Window window, string placementXml)
        {
            // WindowInteropHelper returns a zero handle until the window's Win32 window exists, so
            // call these once it has been created, for example from SourceInitialized onward.
            SetPlacement(new WindowInteropHelper(window).Handle, placementXml);
        }

        public static string GetPlacement(this Window window)
        {
            return GetPlacement(new WindowInteropHelper(window).Handle);
        }
    }
}
