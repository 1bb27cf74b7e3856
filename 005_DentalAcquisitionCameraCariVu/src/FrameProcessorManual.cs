/*
 * Manual mode copies the requested X and Y flips unchanged and ignores the tooth and the view, so
 * there is no rotation and no markers.
 */
namespace Dental.Acquisition.Camera.CariVu
{
    class FrameProcessorManual : FrameProcessorBase
    {
        public FrameProcessorManual(bool flippedView, bool applyFlipX, bool applyFlipY, int toothNo)
            : base(flippedView, applyFlipX, applyFlipY, toothNo)
        {
        }

        public override FrameOrientationResult ProcessFrame()
        {
            OrientationResult.FlipX = ApplyFlipX;
            OrientationResult.FlipY = ApplyFlipY;

            return OrientationResult;
        }
    }
}
