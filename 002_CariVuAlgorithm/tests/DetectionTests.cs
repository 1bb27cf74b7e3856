/*
 * Tests FillingDetection on a dark square in a bright frame, and MotionDetection's three motion
 * scores on a flat frame followed by a half-brightened one.
 */
using CariVu.Algorithm.Core;
using Emgu.CV;
using Emgu.CV.Structure;
using NUnit.Framework;

namespace CariVu.Algorithm.Tests
{
    [TestFixture]
    public class DetectionTests
    {
        [Test]
        public void FillingDetectionRun_MarksADarkSquareOnBrightTooth()
        {
            var image = new Image<Gray, byte>(Frames.Grey(120, 120, (x, y) => x >= 40 && x < 80 && y >= 40 && y < 80 ? 30 : 200));

            var mask = FillingDetection.Run(image);

            // Data is indexed row, column, channel. The mask must reach 5 pixels inside the
            // square's left edge at column 40, but not 6 outside it.
            Assert.That(mask.Data[60, 60, 0], Is.EqualTo(255), "centre");
            Assert.That(mask.Data[60, 45, 0], Is.EqualTo(255), "5 inside the left edge");
            Assert.That(mask.Data[60, 34, 0], Is.EqualTo(0), "6 outside the left edge");
            Assert.That(mask.Data[10, 10, 0], Is.EqualTo(0), "far away");
        }

        [Test]
        public void MotionDetection_ScoresNoMotionForEqualFramesAndTheChangeForDifferentOnes()
        {
            // The second frame doubles the right half: half of the pixels change by 100, one of
            // four histogram bins loses half of the pixels, and the correlation is
            // 1.5 / sqrt(2.5) = 0.9487, which rounds to 0.95.
            var flat = new Image<Gray, byte>(Frames.Grey(64, 64, (x, y) => 100));
            var halves = new Image<Gray, byte>(Frames.Grey(64, 64, (x, y) => x < 32 ? 100 : 200));

            // Each method gets a fresh instance because calls on one instance compare against
            // earlier frames. Two flat frames score 0, then the changed frame gives the change.
            var subtraction = new MotionDetection();
            Assert.That(subtraction.BackgroundSubtractionMethod(flat), Is.EqualTo(0));
            Assert.That(subtraction.BackgroundSubtractionMethod(flat), Is.EqualTo(0));
            Assert.That(subtraction.BackgroundSubtractionMethod(halves), Is.EqualTo(0.5));

            var histogram = new MotionDetection();
            Assert.That(histogram.HistogramComparisonMethod(flat), Is.EqualTo(0));
            Assert.That(histogram.HistogramComparisonMethod(flat), Is.EqualTo(0));
            Assert.That(histogram.HistogramComparisonMethod(halves), Is.EqualTo(0.5));

            var correlation = new MotionDetection();
            Assert.That(correlation.NormalizedCrossCorrelationMethod(flat), Is.EqualTo(0));
            Assert.That(correlation.NormalizedCrossCorrelationMethod(flat), Is.EqualTo(0));
            // This score is one minus the rounded correlation, 1 - 0.95 = 0.05, checked within
            // 1e-9.
            Assert.That(correlation.NormalizedCrossCorrelationMethod(halves), Is.EqualTo(0.05).Within(1e-9));
        }
    }
}
