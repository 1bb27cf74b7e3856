/*
 * Tests ImageUtility's FillHoles, FindLargestObject and Erode on a binary frame holding a hollow
 * square ring and a small solid square.
 */
using CariVu.Algorithm.Utility;
using Emgu.CV;
using Emgu.CV.Structure;
using NUnit.Framework;

namespace CariVu.Algorithm.Tests
{
    [TestFixture]
    public class ImageUtilityTests
    {
        [Test]
        public void BinaryHelpers_FillHolesKeepTheLargestObjectAndErode()
        {
            // A square ring 10..29, 3 wide, around a hole, and a small 6x6 square at 40..45.
            var image = new Image<Gray, byte>(Frames.Grey(60, 60, (x, y) =>
                x >= 10 && x < 30 && y >= 10 && y < 30 && !(x >= 13 && x < 27 && y >= 13 && y < 27) ||
                x >= 40 && x < 46 && y >= 40 && y < 46 ? 255 : 0));

            var filled = ImageUtility.FillHoles(image);
            var largest = ImageUtility.FindLargestObject(image);
            var eroded = ImageUtility.Erode(image, 1);

            // FillHoles fills the ring's hole and keeps the small square. FindLargestObject keeps
            // only the ring, filled. Neither changes the input.
            Assert.That(filled.Data[20, 20, 0], Is.EqualTo(255), "hole filled");
            Assert.That(filled.Data[42, 42, 0], Is.EqualTo(255), "small square kept");
            Assert.That(largest.Data[20, 20, 0], Is.EqualTo(255), "ring kept, filled");
            Assert.That(largest.Data[42, 42, 0], Is.EqualTo(0), "small square dropped");
            Assert.That(image.Data[20, 20, 0], Is.EqualTo(0), "input unchanged");
            // Eroding by 1 clears the small square's corner at 40, 40 but keeps 41, 41 just inside
            // it.
            Assert.That(eroded.Data[40, 40, 0], Is.EqualTo(0), "corner eroded");
            Assert.That(eroded.Data[41, 41, 0], Is.EqualTo(255), "inside kept");
        }
    }
}
