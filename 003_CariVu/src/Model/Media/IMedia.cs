/*
 * Common surface for captured media, giving its local file, reference id, acquisition time, tooth,
 * preview and full-size images and classification; only LocalPath, ToothNumber, CaptureDeviceName
 * and Description have setters.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CariVu.Model.Media
{
    public interface IMedia
    {
        string LocalPath { get; set; }
        string ReferenceId { get; }
        DateTime AcquisitionDateTime { get; }
        int ToothNumber { get; set; }
        ImageSource PreviewImageSource { get; }
        BitmapSource FullImageSource { get; }
        SydaviaMediaType Type { get; }
        AcquisitionLocation AcquisitionLocation { get; }
        string CaptureDeviceName { get; set; }
        string Description { get; set; }
        bool Exists { get; }
    }
}
