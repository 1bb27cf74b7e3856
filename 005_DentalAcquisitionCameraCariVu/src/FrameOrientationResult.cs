/*
 * Enums and a plain data holder that describe how a frame is turned and flipped and which sides
 * carry the buccal and mesial markers; the frame processors fill it in.
 */
namespace Dental.Acquisition.Camera.CariVu
{
    public enum RotateAmount
    {
        None,
        Rotate90,
        Rotate180,
        Rotate270
    }

    public enum Marker
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public class FrameOrientationResult
    {
        public Marker Buccal { get; set; }
        public Marker Mesial { get; set; }
        public RotateAmount Rotate { get; set; }
        public bool FlipY { get; set; }
        public bool FlipX { get; set; }
        public bool DrawMarkers { get; set; }
        public OrientationMode OrientationMode { get; set; }
        public bool FlippedViewOn { get; set; }
    }
}
