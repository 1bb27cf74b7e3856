/*
 * Checks the parsing of the practice software's command line. The program path comes first and is
 * never an id. A bare argument is the patient id, and the prefixed switches carry the image id
 * (-i), working folder (/W), modality (-m) and culture (-l).
 */
using CariVu.Model;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class PatientBridgeParserTests
    {
        [Test]
        public void ReadsThePracticeSoftwaresCommandLine()
        {
            // The /W value arrives quoted with a trailing backslash, and the expected folder has
            // neither.
            var bridge = PatientBridgeParser.ParsePatientBridge(new[] { "PeltaLor.exe", "12345", "-i77", "/W\"C:\\Data\\\"", "-mphoto", "-lde-DE" });

            Assert.That(bridge.PatientId, Is.EqualTo("12345"));
            Assert.That(bridge.ImageId, Is.EqualTo("77"));
            Assert.That(bridge.WorkingDir, Is.EqualTo("C:\\Data"));
            Assert.That(bridge.PreferredModality, Is.EqualTo(AcquisitionModality.Photo));
            Assert.That(bridge.Culture, Is.EqualTo("de-DE"));
        }

        [Test]
        public void WithoutAnIdThereIsNoPatient()
        {
            // The locator then runs on static data; the program's own path is never taken as an id.
            var bridge = PatientBridgeParser.ParsePatientBridge(new[] { "PeltaLor.exe", "-i77", "-mNoSuchModality" });

            Assert.That(bridge.PatientId, Is.Null);
            // An unknown modality name falls back to Default.
            Assert.That(bridge.PreferredModality, Is.EqualTo(AcquisitionModality.Default));
        }
    }
}
