/*
 * Camera power state: on, off, or disconnected from the host.
 */
namespace Dental.Acquisition.Camera
{
    public enum CameraPowerStatus
    {
        On,
        Off,
        Disconnected
    }
}
