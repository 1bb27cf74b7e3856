using CariVu.Design;
using CariVu.Model;
using CariVu.Model.Series;
using CariVu.Properties;
using CariVu.Services;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class SeriesNavigatorTests
    {
        [Test, Timeout(5000)]
        public void SkippingEveryRangeStopsAdvancing()
        {
            var navigator = new SeriesNavigator(null);
            navigator.Teeth.Add(new ToothRange(18));
            navigator.Teeth.Add(new ToothRange(17));

            // As the tooth map does when the user skips the current range and then the last one.
            navigator.SkipList.Add(0);
            navigator.Advance();
            navigator.SkipList.Add(1);
            navigator.Advance();

            // Every range is skipped, so it stops on the one after the last: the first.
            Assert.That(navigator.CurrentToothRange, Is.SameAs(navigator.Teeth[0]));
        }

        [Test, Timeout(5000)]
        public void TheIOPSeriesIsOfferedBuiltIn()
        {
            var navigator = new SeriesNavigator(new SeriesProvider(new DesignPreferencesService()));

            navigator.CurrentSeriesName = Resources.IOPFullMouthSeries_Name_IOP_Series;

            Assert.That(navigator.CurrentSeries, Is.InstanceOf<IOPFullMouthSeries>());
            Assert.That(navigator.Teeth, Has.Count.EqualTo(20));
        }
    }
}
