using System.Drawing;
using System.Linq;
using CariVu.Algorithm.Core;
using NUnit.Framework;

namespace CariVu.Algorithm.Tests
{
    [TestFixture]
    public class AutoCameraExposureTests
    {
        /// <summary>
        /// Two overlapping bright discs on dark ground, each outline whole (the overlap has its own
        /// level), radius 220 of 640x480. At half size both radii, 110, lie in 0.75..1.15 times
        /// 120; the centres, (132, 124) and (188, 124), sit on centres of the 8-pixel Hough cells,
        /// 56 apart, and average to 4 below the frame centre. Every level in the exposure mask
        /// lies in the peak band, the most common, 158, at 0.62 of the range: good exposure.
        /// </summary>
        private static Bitmap TwoTeeth()
        {
            return Frames.Grey(640, 480, (x, y) =>
            {
                bool a = Frames.InDisc(x, y, 264, 248, 220), b = Frames.InDisc(x, y, 376, 248, 220);
                return a && b ? 158 : a ? 130 : b ? 175 : 60;
            });
        }

        [Test]
        public void ForCariVuDevice_HandsBackTheMiddleOfNineFramesShowingTeeth()
        {
            var camera = new AutoCameraExposure();
            var frames = Enumerable.Range(0, 9).Select(i => TwoTeeth()).ToArray();
            Bitmap result;

            for (var i = 0; i < 8; i++)
            {
                camera.ForCariVuDevice(frames[i], out result);
                Assert.That(result, Is.Null, "frame " + i);
            }
            camera.ForCariVuDevice(frames[8], out result);

            Assert.That(result, Is.SameAs(frames[4]));
        }

        [Test]
        public void ForCariVuDevice_HandsBackNothingForAFlatFrame()
        {
            // Level 170 rates as good exposure, so only the missing circles keep it out.
            var camera = new AutoCameraExposure();
            var frame = Frames.Grey(640, 480, (x, y) => 170);

            for (var i = 0; i < 12; i++)
            {
                camera.ForCariVuDevice(frame, out var result);
                Assert.That(result, Is.Null, "frame " + i);
            }
        }

        [Test]
        public void ForDexcamDevice_CapturesAStillToothFrameAfterFiveQuietFrames()
        {
            // After white balance the yellowish left part turns greenish yellow (a* < 0, b* > 0)
            // and the purple right part reddish (a* > 0): the largest non-reddish object is all
            // tooth-coloured, so HasTooth passes.
            var camera = new AutoCameraExposure();
            var frame = Frames.Paint(320, 240, (x, y) => x < 192 ? Color.FromArgb(235, 225, 170) : Color.FromArgb(150, 100, 200));
            Bitmap result;

            for (var i = 0; i < 5; i++)
            {
                camera.ForDexcamDevice(frame, out result);
                Assert.That(result, Is.Null, "frame " + i);
            }
            camera.ForDexcamDevice(frame, out result);

            Assert.That(result, Is.SameAs(frame));
        }
    }
}
