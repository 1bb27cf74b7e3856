using CariVu.Services;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class PatientBridgeProviderTests
    {
        [Test]
        public void TheLatestCommandLineIsCurrentAndNoIdIsMadeUp()
        {
            var provider = new PatientBridgeProvider();
            // Filled from this process's own command line before any patient loads.
            Assert.That(provider.Current, Is.Not.Null);

            var bridge = provider.GetPatientBridge(new[] { "PeltaLor.exe", "-w\"C:\\Data\\\"", "-lde-DE" });

            Assert.That(provider.Current, Is.SameAs(bridge));
            Assert.That(bridge.WorkingDir, Is.EqualTo("C:\\Data"));
            Assert.That(bridge.PatientId, Is.Null);
        }
    }
}
