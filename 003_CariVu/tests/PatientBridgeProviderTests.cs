using CariVu.Services;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class PatientBridgeProviderTests
    {
        [Test]
        public void TheLatestCommandLineIsCurrent()
        {
            var provider = new PatientBridgeProvider();
            // Filled from this process's own command line before any patient loads.
            Assert.That(provider.Current, Is.Not.Null);

            var bridge = provider.GetPatientBridge(new[] { "PeltaLor.exe", "12345" });

            Assert.That(provider.Current, Is.SameAs(bridge));
        }
    }
}
