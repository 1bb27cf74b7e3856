/*
 * Plays back a recorded video frame by frame and can save the shown frame as a still image.
 * Setting Video jumps to frame 1, and each change of SelectedIndex looks up that frame and its
 * processed bitmap for display. Play, pause, rewind and repeat arrive as VideoCommand events from
 * the session service. Playback runs on a background task that advances SelectedIndex at the
 * video's frame rate until the end or a pause, then reports that playback stopped. A
 * PullStillEvent stages the selected frame as a still for the current patient.
 */
using CariVu.Model.Media;
using CariVu.Services;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace CariVu.ViewModel
{
    public class VideoPresenterViewModel : CariVuViewModelBase
    {
        private IApplicationSessionService _applicationService;
        /// <summary>
        /// Set by Pause and read by the playback loop on every frame, so playback stops at the next
        /// step.
        /// </summary>
        private bool _cancelPlay;
        private bool _isPlaying;
        private bool _isRepeatEnabled;
        private IMediaStorageService _mediaStorageService;
        private BitmapSource _processedFrame;
        private IVideoFrame _selectedFrame;
        private int _selectedIndex;
        private IVideo _video;
        /// <summary>
        /// The most recent command received; FinishPlay reports the end of playback to it.
        /// </summary>
        private VideoCommand _videoCommand;

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                Set(ref _selectedIndex, value);
                if (Video == null)
                {
                    return;
                }
                // Every index change, including those made by the playback loop, looks up the
                // frame through the video's indexer.
                SelectedFrame = Video[value];
                ProcessedFrame = SelectedFrame.ProcessedFrame;
            }
        }

        public IVideoFrame SelectedFrame
        {
            get { return _selectedFrame; }
            private set { Set(ref _selectedFrame, value); }
        }

        public BitmapSource ProcessedFrame
        {
            get { return _processedFrame; }
            private set { Set(ref _processedFrame, value); }
        }

        public bool IsRepeatEnabled
        {
            get { return _isRepeatEnabled; }
            set { Set(ref _isRepeatEnabled, value); }
        }

        public bool IsPlaying
        {
            get { return _isPlaying; }
            set { Set(ref _isPlaying, value); }
        }

        public IVideo Video
        {
            get { return _video; }
            set
            {
                Set(ref _video, value);
                if (value == null)
                {
                    return;
                }
                // A new video always opens on frame 1, which is also the frame that Back and a
                // repeat return to.
                SelectedIndex = 1;
            }
        }

        public IMediaStorageService StorageService
        {
            get { return _mediaStorageService; }
            set { Set(ref _mediaStorageService, value); }
        }

        public IApplicationSessionService ApplicationService
        {
            get { return _applicationService; }
            set
            {
                // Handlers are removed from the old service only when the property is cleared to
                // null; a non-null value has both handlers attached.
                if (value == null && _applicationService != null)
                {
                    _applicationService.VideoCommandEvent -= ApplicationServiceOnVideoCommandEvent;
                    _applicationService.PullStillEvent -= SaveStill;
                }
                _applicationService = value;
                if (_applicationService == null)
                {
                    return;
                }
                _applicationService.VideoCommandEvent += ApplicationServiceOnVideoCommandEvent;
                _applicationService.PullStillEvent += SaveStill;
            }
        }

        public IPatientService PatientService { get; set; }

        private void SaveStill(object sender, EventArgs args)
        {
            // Nothing is saved until a video is loaded and a frame is selected.
            if (SelectedFrame == null || Video == null)
            {
                return;
            }
            var patient = PatientService?.CurrentPatient;
            if (patient == null)
            {
                return;
            }
            // The media type is chosen by whether the capture device name contains the CariVu
            // device name resource.
            var mediaType = Video.CaptureDeviceName.Contains(Properties.Resources.CarivuDeviceName)
                ? SydaviaMediaType.CariVu
                : SydaviaMediaType.Photo;
            var location = Video.AcquisitionLocation;
            // The still is staged from the original frame with its context and post-processors, so
            // the processing is stored with it.
            var media = _mediaStorageService.StageStillImage(patient.ExternalId, SelectedFrame.OriginalFrame, SelectedFrame.Context, SelectedFrame.PostProcessors, mediaType, location);
            // Publishing the staged still through the session service is how it reaches the rest
            // of the application.
            _applicationService.AcquiredMedia = new AcquiredMedia(media, false);
        }

        private void ToggleRepeatCommand(bool obj)
        {
            IsRepeatEnabled = obj;
        }

        private void Back()
        {
            // Playback is not stopped; a running loop carries on from frame 1.
            SelectedIndex = 1;
        }

        private void Pause()
        {
            _cancelPlay = true;
        }

        private void Play()
        {
            if (Video == null)
            {
                return;
            }
            _cancelPlay = false;
            // The frame period is in milliseconds. For example, a frame rate of 25 gives 40.
            var span = 1000/_video.FrameRate;

            // If playback ended on the last frame, Play starts again from frame 1.
            if (SelectedIndex >= Video.MaxIndex)
            {
                SelectedIndex = 1;
            }
            IsPlaying = true;
            Task.Run(() =>
            {
                // The loop ends when the last frame is reached with repeat off, or when Pause sets
                // _cancelPlay. With repeat on it keeps wrapping until paused.
                while (SelectedIndex < Video.MaxIndex)
                {
                    if (_cancelPlay)
                    {
                        break;
                    }

                    var startTime = DateTime.Now.Ticks;
                    SelectedIndex++;
                    if (SelectedIndex >= Video.MaxIndex && IsRepeatEnabled)
                    {
                        SelectedIndex = 1;
                    }
                    // Ticks are 100 ns, so dividing by 10000 gives milliseconds, rounded up.
                    var elapsedMilliseconds = Math.Ceiling((DateTime.Now.Ticks - startTime)/10000.0d);
                    // The time spent changing the frame is taken off the period. For example, 40
                    // minus 3 elapsed gives a 37 ms sleep. A negative result is clamped to 0.
                    var waitTime = span - elapsedMilliseconds;
                    if (waitTime < 0)
                    {
                        waitTime = 0;
                    }
                    Thread.Sleep(Convert.ToInt32(waitTime));
                }
                // This runs after a pause as well as at the natural end.
                FinishPlay();
            });
        }

        private void FinishPlay()
        {
            IsPlaying = false;
            // Only the latest command is told that playback stopped, and only if a command has
            // been received.
            _videoCommand?.PlayBackStopped();
        }

        private void ApplicationServiceOnVideoCommandEvent(object sender, VideoCommand videoCommand)
        {
            _videoCommand = videoCommand;
            // Actions not listed here are ignored.
            switch (videoCommand.Action)
            {
                case VideoControlAction.Play:
                    Play();
                    break;

                case VideoControlAction.Pause:
                    Pause();
                    break;

                case VideoControlAction.Back:
                    Back();
                    break;

                case VideoControlAction.RepeatOff:
                    ToggleRepeatCommand(false);
                    break;

                case VideoControlAction.RepeatOn:
                    ToggleRepeatCommand(true);
                    break;
            }
        }
    }
}
