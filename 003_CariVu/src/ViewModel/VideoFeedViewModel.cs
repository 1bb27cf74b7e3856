/*
 * Keeps the video feed view's flags in step with three services. Camera play/pause status sets
 * IsStreaming, active-tooth changes can switch off the alignment overlay, and session property
 * changes drive the presentation, playback, full-screen and overlay flags. Starting values come
 * from preferences. The full-screen command only writes the session's AcquireMode, and
 * IsFullScreen follows when the session reports that property changed.
 */
using System.Windows.Input;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight.Command;

namespace CariVu.ViewModel
{
    public class VideoFeedViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly IToothSelectionService _toothSelectionService;
        private readonly IVideoSourceService _videoSourceService;

        private bool _displayingVideo;
        private bool _isAlignOverlay;
        private bool _isFullScreen;
        private bool _isStreaming;
        private bool _showShutter;
        private bool _videoPlaybackEnabled;
        private bool _showVideo = true;

        public VideoFeedViewModel(IVideoSourceService videoSourceService, IPreferencesService preferences, IToothSelectionService toothSelectionService, IApplicationSessionService applicationSessionService)
        {
            _videoSourceService = videoSourceService;
            _videoSourceService.StatusEvent += VideoSourceServiceStatusChanged;
            FullScreenCommand = new RelayCommand<bool>(FullScreen);
            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;
            // With compare mode off the feed starts full screen. Playback is enabled only when the
            // preferred mode is Video.
            IsFullScreen = !preferences.ModulePreferences.UseCompareMode;
            VideoPlayBackEnabled = preferences.ModulePreferences.Modes == Modes.Video;
            _toothSelectionService = toothSelectionService;
            _toothSelectionService.ActiveToothUpdated += ToothSelectionChange;
        }

        public bool VideoPlayBackEnabled
        {
            get => _videoPlaybackEnabled;
            set => Set(ref _videoPlaybackEnabled, value);
        }

        public bool IsStreaming
        {
            get => _isStreaming;
            set
            {
                Set(ref _isStreaming, value);
                if (value)
                {
                    // Starting a stream clears any presented media so the live feed takes over;
                    // stopping the stream leaves presented media as it is.
                    _applicationSessionService.PresentationMedia = null;
                }
            }
        }

        public bool IsAlignOverlay
        {
            get => _isAlignOverlay;
            set => Set(ref _isAlignOverlay, value);
        }

        public bool DisplayingVideo
        {
            get => _displayingVideo;
            set => Set(ref _displayingVideo, value);
        }

        public bool ShowVideo
        {
            get => _showVideo;
            set => Set(ref _showVideo, value);
        }

        public ICommand FullScreenCommand { get; }

        //Videofeedmode
        public bool IsFullScreen
        {
            get => _isFullScreen;
            set => Set(ref _isFullScreen, value);
        }

        public bool ShowShutter
        {
            get => _showShutter;
            set => Set(ref _showShutter, value);
        }

        private void ToothSelectionChange(object sender, ToothChangeArgs args)
        {
            // Tooth number 0 leaves the overlay as it is; any other selected tooth turns it off.
            if (IsAlignOverlay && args.ToothNumber != 0)
            {
                IsAlignOverlay = false;
            }
        }
        private void ApplicationSessionServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are matched as literal strings, so renaming a session property stops
            // its branch from running without any compile error.
            if (e.PropertyName.Equals("AcquiredMedia") && _applicationSessionService.AcquiredMedia != null)
            {
                ShowShutter = _applicationSessionService.AcquiredMedia.Media is IStillImage;
                ShowShutter = false;
            }
            else if (e.PropertyName.Equals("PresentationMedia"))
            {
                // DisplayingVideo is true only when the presented media is a video. ShowVideo
                // shows the live feed only while nothing is presented.
                DisplayingVideo = _applicationSessionService.PresentationMedia is IVideo;
                ShowVideo = _applicationSessionService.PresentationMedia == null;
            }
            else if (e.PropertyName.Equals("VideoMode"))
            {
                VideoPlayBackEnabled = _applicationSessionService.VideoMode;
            }
            else if (e.PropertyName.Equals("AcquireMode"))
            {
                // Full screen mirrors AcquireMode, the value the FullScreen command writes.
                IsFullScreen = _applicationSessionService.AcquireMode;
            }
            else if (e.PropertyName.Equals("DisplayOverlay"))
            {
                // The overlay follows the session's DisplayOverlay, and ToothSelectionChange can
                // still clear it locally.
                IsAlignOverlay = _applicationSessionService.DisplayOverlay;
            }
        }

        private void VideoSourceServiceStatusChanged(object sender, CameraStatusEventArgs e)
        {
            // Only Play counts as streaming; every other status sets it to false.
            IsStreaming = e.Status == CameraPlayPauseStatus.Play;
        }

        private void FullScreen(bool on)
        {
            _applicationSessionService.AcquireMode = on;
        }

        public override void Cleanup()
        {
            // Detaches the camera status handler before the base cleanup runs.
            _videoSourceService.StatusEvent -= VideoSourceServiceStatusChanged;
            base.Cleanup();
        }
    }
}
