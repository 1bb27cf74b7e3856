using System.Collections.Generic;
using CariVu.Model;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class ToothRangeTests
    {
        [TearDown]
        public void ResetNotation()
        {
            ToothRange.ShowUsNumbers = false;
        }

        [Test]
        public void PacksAndExpandsWithinOneDentition()
        {
            // A multi pick on the series page hands in the chart-ordered teeth of the range.
            Assert.That(new ToothRange(new List<int> { 14, 13, 12, 11, 21, 22, 23 }).ToRangeInt(), Is.EqualTo(1423));
            Assert.That(new ToothRange("42-32").Range, Is.EqualTo(new[] { 42, 41, 31, 32 }));
            // Teeth ignores the dentition, so 55-53 must not take in 15-13.
            Assert.That(new ToothRange("55-53").Range, Is.EqualTo(new[] { 55, 54, 53 }));
            Assert.That(new ToothRange(16).Range, Is.EqualTo(new[] { 16 }));
        }

        [Test]
        public void DisplaysInFdiOrUsNotation()
        {
            Assert.That(new ToothRange("18-16").DisplayValue, Is.EqualTo("16-18"));
            Assert.That(new ToothRange("55-51").DisplayValue, Is.EqualTo("51-55"));

            ToothRange.ShowUsNumbers = true;
            Assert.That(new ToothRange("18-16").DisplayValue, Is.EqualTo("1-3"));
            Assert.That(new ToothRange("55-51").DisplayValue, Is.EqualTo("A-E"));
        }

        [Test]
        public void ReadsBackWhatItWrites()
        {
            // The preferences file stores custom series as ToString and reads them back.
            ToothRange.ShowUsNumbers = true;
            foreach (var packed in new[] { 1816, 4232, 5551, 36 })
            {
                var text = new ToothRange(packed).ToString();
                Assert.That(new ToothRange(text).ToRangeInt(), Is.EqualTo(packed), text);
            }
        }
    }
}
