using NUnit.Framework;

namespace Dental.Teeth.Utility.Tests
{
    public class TeethTests
    {
        [Test]
        public void SplitTeeth_SplitsRange()
        {
            Teeth.SplitTeeth(1828, out var first, out var second);
            Assert.That(new[] { first, second }, Is.EqualTo(new[] { 18, 28 }));
        }
    }
}
