/*
 * Tests ToothNo's two display modes: false shows tooth codes as they are, with a range written
 * lower code first, and true renumbers them in the US scheme.
 */
using NUnit.Framework;

namespace Dental.Teeth.Utility.Tests
{
    public class ToothNoTests
    {
        [Test]
        public void Fdi_ShowsCodesAsTheyAre()
        {
            var fdi = new ToothNo(false);
            Assert.That(fdi.ToothToCountry(36), Is.EqualTo("36"));
            Assert.That(fdi.ToothToCountry(2818), Is.EqualTo("18-28"));
            Assert.That(fdi.ToothToCountry(55), Is.EqualTo("55"));
        }

        [Test]
        public void Us_NumbersPermanentTeethAndLettersPrimaryTeeth()
        {
            var us = new ToothNo(true);
            // Permanent teeth count 1 to 32 from 18 round through 28, 38 and 48. Primary 55
            // numbers as 44 and shows as A, and 65, 75 and 85 show as J, K and T. A range shows as
            // 1-16 in either order.
            Assert.That(us.ToothNumToCountry(18), Is.EqualTo(1));
            Assert.That(us.ToothNumToCountry(21), Is.EqualTo(9));
            Assert.That(us.ToothNumToCountry(38), Is.EqualTo(17));
            Assert.That(us.ToothNumToCountry(48), Is.EqualTo(32));
            Assert.That(us.ToothNumToCountry(55), Is.EqualTo(44));
            Assert.That(us.ToothToCountry(1828), Is.EqualTo("1-16"));
            Assert.That(us.ToothToCountry(2818), Is.EqualTo("1-16"));
            Assert.That(us.ToothToCountry(55), Is.EqualTo("A"));
            Assert.That(us.ToothToCountry(65), Is.EqualTo("J"));
            Assert.That(us.ToothToCountry(75), Is.EqualTo("K"));
            Assert.That(us.ToothToCountry(85), Is.EqualTo("T"));
        }
    }
}
