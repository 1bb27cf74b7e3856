/*
 * The abstract base for the orientation rules. The constructor stores the view and flip inputs and
 * the tooth number, subclasses decide flips, rotation and markers in ProcessFrame, and the Make
 * helpers each write one Buccal and Mesial pair.
 */
namespace Dental.Acquisition.Camera.CariVu
{
    abstract class FrameProcessorBase
    {
        /// <summary>
        /// There is one result object per processor instance, and ProcessFrame returns this same
        /// object. The orientation post-processor builds a new processor for each frame, so values
        /// never carry over between frames.
        /// </summary>
        protected FrameOrientationResult OrientationResult = new FrameOrientationResult();

        protected bool ApplyFlipX;
        protected bool ApplyFlipY;
        /// <summary>
        /// The Iop and Ior subclasses treat 0 as no tooth selected and then leave the markers off.
        /// </summary>
        protected int FdiToothNo;
        protected bool FlippedView;

        protected FrameProcessorBase(bool flippedView, bool applyFlipX, bool applyFlipY, int toothNo)
        {
            FlippedView = flippedView;
            ApplyFlipX = applyFlipX;
            ApplyFlipY = applyFlipY;
            FdiToothNo = toothNo;
        }

        public abstract FrameOrientationResult ProcessFrame();

        /// <summary>
        /// Each helper sets only the two marker sides; flips, rotation and DrawMarkers are left to
        /// the caller.
        /// </summary>
        protected void MakeBuccalLeftAndMesialBottom()
        {
            OrientationResult.Buccal = Marker.Left;
            OrientationResult.Mesial = Marker.Bottom;
        }

        protected void MakeBuccalLeftAndMesialTop()
        {
            OrientationResult.Buccal = Marker.Left;
            OrientationResult.Mesial = Marker.Top;
        }

        protected void MakeBuccalRightAndMesialBottom()
        {
            OrientationResult.Buccal = Marker.Right;
            OrientationResult.Mesial = Marker.Bottom;
        }

        protected void MakeBuccalRightAndMesialTop()
        {
            OrientationResult.Buccal = Marker.Right;
            OrientationResult.Mesial = Marker.Top;
        }

        protected void MakeBuccalTopAndMesialRight()
        {
            OrientationResult.Buccal = Marker.Top;
            OrientationResult.Mesial = Marker.Right;
        }

        protected void MakeBuccalTopAndMesialLeft()
        {
            OrientationResult.Buccal = Marker.Top;
            OrientationResult.Mesial = Marker.Left;
        }

        protected void MakeBuccalBottomAndMesialRight()
        {
            OrientationResult.Buccal = Marker.Bottom;
            OrientationResult.Mesial = Marker.Right;
        }

        protected void MakeBuccalBottomAndMesialLeft()
        {
            OrientationResult.Buccal = Marker.Bottom;
            OrientationResult.Mesial = Marker.Left;
        }
    }
}
