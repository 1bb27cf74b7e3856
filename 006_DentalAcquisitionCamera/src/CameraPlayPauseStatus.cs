/*
 * Whether a camera preview is playing or paused; there are two states.
 */
namespace Dental.Acquisition.Camera
{
    public enum CameraPlayPauseStatus
    {
        Play,
        Pause
    }
}
