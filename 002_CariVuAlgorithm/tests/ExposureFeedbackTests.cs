/*
 * Tests ExposureFeedback's two ratings on synthetic grey frames: the single-image rating of a disc
 * with a ring, and the smoothed acquisition-guidance rating over repeated frames.
 */
using CariVu.Algorithm.Core;
using Dental.Teeth.Utility;
using Emgu.CV;
using Emgu.CV.Structure;
using NUnit.Framework;

namespace CariVu.Algorithm.Tests
{
    [TestFixture]
    public class ExposureFeedbackTests
    {
        [TestCase(110, 110, Exposure.UnderExposed, Description = "all below the peak band")]
        [TestCase(170, 170, Exposure.GoodExposure, Description = "peak at 0.67 of the range")]
        [TestCase(190, 190, Exposure.OverExposed, Description = "peak above 0.7 of the range")]
        [TestCase(150, 220, Exposure.OverExposed, Description = "ring above 216 holds over half the peak's mass")]
        public void CalculateForAce_RatesADiscOnDarkGround(int disc, int ring, Exposure expected)
        {
            // A disc of radius 80 at the centre, a ring out to radius 100, and ground at 40. Only
            // the disc and ring levels vary between cases.
            var image = new Image<Gray, byte>(Frames.Grey(320, 240, (x, y) =>
                Frames.InDisc(x, y, 160, 120, 80) ? disc : Frames.InDisc(x, y, 160, 120, 100) ? ring : 40));

            Assert.That(ExposureFeedback.CalculateForAce(image), Is.EqualTo(expected));
        }

        [TestCase(true, 128, Exposure.GoodExposure, Description = "mid grey with a dark and a bright patch")]
        [TestCase(false, 128, Exposure.UnderExposed, Description = "mid grey with no shadows or highlights")]
        [TestCase(false, 230, Exposure.OverExposed, Description = "all highlights")]
        public void CalculateForAcquisitionGuidance_RatesASteadyFrame(bool patches, int level, Exposure expected)
        {
            // Two 20-pixel patches at 20 and 220 add shadows and highlights to the mid grey. The
            // same mid grey without them rates under, so the rating does not rest on the main
            // level alone.
            var frame = Frames.Grey(320, 240, (x, y) =>
                patches && x >= 120 && x < 140 && y >= 80 && y < 100 ? 20 :
                patches && x >= 180 && x < 200 && y >= 140 && y < 160 ? 220 : level);
            var rating = Exposure.Undefined;

            // Four frames fill both smoothing queues with this frame's rating.
            for (var i = 0; i < 4; i++)
                rating = ExposureFeedback.CalculateForAcquisitionGuidance(frame, 4, ToothTypes.Molar);

            Assert.That(rating, Is.EqualTo(expected));
        }
    }
}
