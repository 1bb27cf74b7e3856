/*
 * Adds image properties, rotation, and mirror and flip flags to the media base. Every member is
 * abstract, so subclasses decide how these values are stored.
 */
namespace CariVu.Model.Media
{
    public abstract class StillImage : Media, IStillImage
    {
        public abstract ImageProperties Properties { get; set; }

        public abstract bool SupportsClearVu { get; set; }
        public abstract bool SupportsHorizontalFlip { get; set; }
        public abstract bool SupportsFlippedView { get; set; }
        public abstract bool IsMirrored { get; set; }
        public abstract bool SupportsMirror { get; set; }
        public abstract double RotationAngle { get; set; }
    }
}
