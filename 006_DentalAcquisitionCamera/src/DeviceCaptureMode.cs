/*
 * Whether a device captures single still images or continuous video.
 */
namespace Dental.Acquisition.Camera
{
    public enum DeviceCaptureMode
    {
        Still,
        Video
    }
}
