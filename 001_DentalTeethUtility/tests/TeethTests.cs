/*
 * Tests for the static Teeth helpers and ToothType on two-digit tooth codes, most read as quadrant
 * then tooth number. The cases cover four-digit range codes, codes with a leading 1 that add the
 * partner tooth in the other jaw, primary quadrants 5 to 8, and short codes outside the usual
 * range.
 */
using NUnit.Framework;

namespace Dental.Teeth.Utility.Tests
{
    public class TeethTests
    {
        /// <summary>
        /// Collects both out values in order, first then second, so one array comparison checks
        /// them together.
        /// </summary>
        private static int[] Split(int z)
        {
            Teeth.SplitTeeth(z, out var first, out var second);
            return new[] { first, second };
        }

        /// <summary>
        /// Returns quadrant, number and primary flag in that order, the order the expected arrays
        /// use.
        /// </summary>
        private static int[] SplitOne(int z)
        {
            Teeth.SplitTooth(z, out var q, out var n, out var prim);
            return new[] { q, n, prim };
        }

        [Test]
        public void SplitTeeth_SplitsRangesAndPairsUpperWithLower()
        {
            // Four digits give two teeth, and a single tooth gives itself twice. A leading 1 adds
            // the partner across the jaw, upper first: 136 gives 26 and 36, 152 gives 52 and 82,
            // and 11848 gives 18 and 48.
            Assert.That(Split(1828), Is.EqualTo(new[] { 18, 28 }));
            Assert.That(Split(21), Is.EqualTo(new[] { 21, 21 }));
            Assert.That(Split(136), Is.EqualTo(new[] { 26, 36 }));
            Assert.That(Split(11848), Is.EqualTo(new[] { 18, 48 }));
            Assert.That(Split(152), Is.EqualTo(new[] { 52, 82 }));
        }

        [Test]
        public void SplitTooth_And_PackTooth_AreInverse()
        {
            // The primary flag folds into the quadrant, so 55 is quadrant 1, number 5, primary.
            // Short codes split too: 3 gives quadrant 1, number 11, and 92 and 97 give quadrants 3
            // and 4 with numbers 10 and 11.
            Assert.That(SplitOne(55), Is.EqualTo(new[] { 1, 5, 1 }));
            Assert.That(SplitOne(3), Is.EqualTo(new[] { 1, 11, 0 }));
            Assert.That(SplitOne(92), Is.EqualTo(new[] { 3, 10, 0 }));
            Assert.That(SplitOne(97), Is.EqualTo(new[] { 4, 11, 0 }));

            // Packing adds 4 to the quadrant for a primary tooth, so 2, 5, 1 gives 65; the
            // overload without the flag packs 3, 10 back to 92.
            Teeth.PackTooth(2, 5, 1, out var primary);
            Teeth.PackTooth(1, 11, 0, out var shortCode);
            Teeth.PackTooth(3, 10, out var lowerShort);
            Assert.That(new[] { primary, shortCode, lowerShort }, Is.EqualTo(new[] { 65, 3, 92 }));
        }

        [Test]
        public void MakeUpperAndLowerTooth_MoveAcrossTheJaw()
        {
            int lowerPrimary = 75, upperPrimary = 52, upper = 16, upperLeft = 28, alreadyUpper = 18;
            // Crossing keeps side and number: lower primary 75 becomes 65, and upper 16 and 28
            // become 46 and 38. 18 is already upper, so it stays.
            Teeth.MakeUpperTooth(ref lowerPrimary);
            Teeth.MakeLowerTooth(ref upperPrimary);
            Teeth.MakeLowerTooth(ref upper);
            Teeth.MakeLowerTooth(ref upperLeft);
            Teeth.MakeUpperTooth(ref alreadyUpper);
            Assert.That(new[] { lowerPrimary, upperPrimary, upper, upperLeft, alreadyUpper }, Is.EqualTo(new[] { 65, 82, 46, 38, 18 }));
        }

        [Test]
        public void IsToothInRange_NeedsBothEndsInside()
        {
            // 1415 lies in 1317, but 1215 does not, since 12 is outside. 1323 spans quadrants 1
            // and 2, so it holds 21 but not 24.
            Assert.That(Teeth.IsToothInRange(1415, 1317), Is.True);
            Assert.That(Teeth.IsToothInRange(1215, 1317), Is.False);
            Assert.That(Teeth.IsToothInRange(21, 1323), Is.True);
            Assert.That(Teeth.IsToothInRange(24, 1323), Is.False);
        }

        [Test]
        public void JawAndSidePredicates()
        {
            Assert.That(Teeth.IsInJaw(36, 18, 28), Is.False);
            Assert.That(Teeth.IsInJaw(36, 18, 46), Is.True);
            Assert.That(Teeth.IsLowerTooth(75), Is.True);
            Assert.That(Teeth.IsLowerTooth(92), Is.True);
            Assert.That(Teeth.IsLowerTooth(3), Is.False);
            Assert.That(Teeth.SameSide(1, 4), Is.True);
            Assert.That(Teeth.SameSide(1, 2), Is.False);
            Assert.That(Teeth.IsLeftTooth(26), Is.True);
            Assert.That(Teeth.IsLeftTooth(46), Is.False);
            Assert.That(Teeth.IsRightTooth(46), Is.True);
        }

        [Test]
        public void ToothClassPredicates()
        {
            Assert.That(Teeth.IsMolar(17), Is.True);
            Assert.That(Teeth.IsMolar(36), Is.True);
            Assert.That(Teeth.IsMolar(15), Is.False);
            Assert.That(Teeth.IsMolar(55), Is.False);
            Assert.That(Teeth.IsBicuspid(14), Is.True);
            Assert.That(Teeth.IsBicuspid(54), Is.True);
            Assert.That(Teeth.IsCuspid(33), Is.True);
            Assert.That(Teeth.IsIncisor(41), Is.True);
        }

        [Test]
        public void ToothType_ClassifiesTeeth()
        {
            Assert.That(ToothType.Type(0), Is.EqualTo(ToothTypes.Undefined));
            Assert.That(ToothType.Type(18), Is.EqualTo(ToothTypes.Molar));
            Assert.That(ToothType.Type(25), Is.EqualTo(ToothTypes.Bicuspid));
            Assert.That(ToothType.Type(43), Is.EqualTo(ToothTypes.Cuspid));
            Assert.That(ToothType.Type(53), Is.EqualTo(ToothTypes.Cuspid));
            Assert.That(ToothType.Type(31), Is.EqualTo(ToothTypes.InCisor));
            Assert.That(ToothType.Type(3), Is.EqualTo(ToothTypes.Undefined));
        }
    }
}
