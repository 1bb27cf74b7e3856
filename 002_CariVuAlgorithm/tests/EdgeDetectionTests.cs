/*
 * Tests that ProcessSnake, started on a rectangle from 45 to 155 around an 80-pixel square,
 * returns 100 points, each within 3 pixels of the square's outline.
 */
using System;
using System.Windows;
using CariVu.Algorithm.Core;
using NUnit.Framework;

namespace CariVu.Algorithm.Tests
{
    [TestFixture]
    public class EdgeDetectionTests
    {
        [Test]
        public void ProcessSnake_FollowsTheOutlineOfAFilledRectangle()
        {
            // The edge of the square 60..139 lies between pixels, at 59.5 and 139.5.
            var image = Frames.Grey(200, 200, (x, y) => x >= 60 && x < 140 && y >= 60 && y < 140 ? 150 : 40);

            var points = new EdgeDetection().ProcessSnake(image, new Rect(45, 45, 110, 110));

            Assert.That(points.Count, Is.EqualTo(100));
            foreach (var p in points)
            {
                // dx and dy are how far a point lies outside the square on each axis. Outside, the
                // distance is Euclidean; inside, it is the gap to the nearest side.
                double dx = Math.Max(Math.Max(59.5 - p.X, p.X - 139.5), 0), dy = Math.Max(Math.Max(59.5 - p.Y, p.Y - 139.5), 0);
                var distance = dx > 0 || dy > 0
                    ? Math.Sqrt(dx * dx + dy * dy)
                    : Math.Min(Math.Min(p.X - 59.5, 139.5 - p.X), Math.Min(p.Y - 59.5, 139.5 - p.Y));
                Assert.That(distance, Is.LessThanOrEqualTo(3), p.ToString());
            }
        }
    }
}
