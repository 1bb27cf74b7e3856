/*
 * Device type values Any, Transillumination and Photo, reported per video source.
 */
namespace Dental.Acquisition.Camera
{
    public enum DeviceTypes
    {
        Any,
        Transillumination,
        Photo
    }
}
