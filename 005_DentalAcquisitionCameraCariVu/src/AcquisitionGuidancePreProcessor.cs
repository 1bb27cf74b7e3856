using System.Drawing;
using CariVu.Algorithm.Core;
using Dental.Teeth.Utility;
using Direction = CariVu.Algorithm.Utility.Exposure;
using Rating = CariVu.Algorithm.Core.Exposure;

namespace Dental.Acquisition.Camera.CariVu
{
    /// <summary>
    /// Rates the exposure of each frame while guidance is on and a back tooth (molar or bicuspid)
    /// is selected, and gives the guidance arrow's direction as Result. The rating runs on one
    /// under-good-over scale, so a good frame shows no arrow, and an under- or over-exposed frame
    /// points the arrow one way or the other (Left or Right; the reader mirrors it between the
    /// arches). Before the first settled rating, Both keeps the arrow as it is.
    /// </summary>
    public class AcquisitionGuidancePreProcessor : IFramePreProcessor
    {
        public string Name => "AcquisitionGuidanceProcessor";

        public object Result { get; private set; } = Direction.None;

        public void Process(ref Bitmap frame, AcquisitionContext context)
        {
            var toothType = ToothType.Type(context.CurrentFdiToothNo);
            if (!context.GuidanceEnabled || (toothType != ToothTypes.Molar && toothType != ToothTypes.Bicuspid))
            {
                Result = Direction.None;
                return;
            }

            var rating = ExposureFeedback.CalculateForAcquisitionGuidance(frame, context.GuidanceSensitivity, toothType);
            Result = rating == Rating.UnderExposed ? Direction.Left
                : rating == Rating.OverExposed ? Direction.Right
                : rating == Rating.GoodExposure ? Direction.None
                : Direction.Both;
        }
    }
}
