/*
 * Extends IMedia with ImageProperties and settable flags for ClearVu, flip and mirror support, the
 * mirrored state and a rotation angle held as a double.
 */
namespace CariVu.Model.Media
{
    public interface IStillImage : IMedia
    {
        ImageProperties Properties { get; set; }
        bool SupportsClearVu { get; set; }
        bool SupportsHorizontalFlip { get; set; }
        bool SupportsFlippedView { get; set; }
        bool IsMirrored { get; set; }
        bool SupportsMirror { get; set; }
        double RotationAngle { get; set; }
    }
}
