/*
 * Identifiers for application events; only a processor error is defined.
 */
namespace Dental.Acquisition.Camera
{
    public enum ApplicationEventId
    {
        ProcessorError
    }
}
