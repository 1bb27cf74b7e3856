/*
 * Actions a camera can raise: preview pause or continue, acquire, next, previous.
 */
namespace Dental.Acquisition.Camera
{
    public enum CameraAction
    {
        PreviewPauseContinue,
        Acquire,
        Next,
        Prev
    }
}
