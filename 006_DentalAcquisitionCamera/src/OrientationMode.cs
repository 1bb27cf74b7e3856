/*
 * Orientation mode values Ior and Iop; the enum holds only these two.
 */
namespace Dental.Acquisition.Camera
{
    public enum OrientationMode
    {
        Ior,
        Iop
    }
}
