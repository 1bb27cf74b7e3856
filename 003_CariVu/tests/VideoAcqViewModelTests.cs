using CariVu.Design;
using CariVu.Model.Media;
using CariVu.Services;
using CariVu.ViewModel;
using NUnit.Framework;

namespace CariVu.Tests
{
    [TestFixture]
    public class VideoAcqViewModelTests
    {
        [Test]
        public void AVideoThatCannotStartStillCallsBack()
        {
            // The camera and the storage are never reached when no patient is loaded yet.
            var session = new ApplicationSessionService();
            new VideoAcqViewModel(null, new DesignPreferencesService(), null, new DesignPatientService(), session);
            session.VideoMode = true;

            var calledBack = false;
            IMedia video = null;
            session.AcquireVideo(media =>
            {
                calledBack = true;
                video = media;
            });

            Assert.That(calledBack, Is.True);
            Assert.That(video, Is.Null);
            // The Record button, still showing a recording, asks to finish it next.
            Assert.DoesNotThrow(session.CompleteVideoAcquire);
        }
    }
}
