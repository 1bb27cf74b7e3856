/*
 * A captured frame: a disposable WPF bitmap with a parameter dictionary and tooth number, which
 * can be reoriented for a tooth and cached to disk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public interface IFrame : IDisposable
    {
        BitmapSource Source { get; }
        Dictionary<string, object> Parameters { get; }
        int FdiToothNumber { get; set; }

        void ApplyOrientation(int fdiToothNumber);
        void CacheToDisk();
    }
}
