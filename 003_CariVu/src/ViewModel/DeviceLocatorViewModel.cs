/*
 * Exposes whether the app is still looking for the camera, derived from the video source's power
 * status: true only while the status is Disconnected. The value is seeded from the current status
 * at construction and then kept current by the PowerEvent handler until Cleanup detaches it.
 */
using CariVu.Services;
using Dental.Acquisition.Camera;

namespace CariVu.ViewModel
{
    public class DeviceLocatorViewModel : CariVuViewModelBase
    {
        private readonly IVideoSourceService _videoSourceService;
        private bool _searchingForDevice = true;

        public DeviceLocatorViewModel(IVideoSourceService videoSourceService)
        {
            _videoSourceService = videoSourceService;
            _videoSourceService.PowerEvent += VideoSourceServiceOnPowerEvent;
            // Overrides the field's true default at once, so a camera that is already connected
            // when the view opens never shows the searching state.
            SearchingForDevice = _videoSourceService.CameraPowerStatus == CameraPowerStatus.Disconnected;
        }

        public bool SearchingForDevice
        {
            get { return _searchingForDevice; }
            set { Set(ref _searchingForDevice, value); }
        }

        private void VideoSourceServiceOnPowerEvent(object sender, CameraPowerEventArgs cariVuCameraPowerEventArgs)
        {
            var status = cariVuCameraPowerEventArgs.Status;
            // Any status other than Disconnected clears the flag.
            SearchingForDevice = status == CameraPowerStatus.Disconnected;
        }

        public override void Cleanup()
        {
            _videoSourceService.PowerEvent -= VideoSourceServiceOnPowerEvent;
            base.Cleanup();
        }
    }
}
