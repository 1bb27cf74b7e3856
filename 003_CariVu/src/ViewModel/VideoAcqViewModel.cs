/*
 * Records a timed video clip from the active video source when the session service asks for one.
 * An acquire request checks the mode, the capture state and the patient, pre-stages a video in
 * media storage and starts the recorder. It then subscribes to NewFrame so that each incoming
 * frame is added and CurrentFrameIndex follows the recorder. When recording ends, the completion
 * callback stages the video, resets the capture state and hands the video to the requester. A
 * complete event stops the recorder early. _syncObject guards the capture flag and the frame
 * subscription across the event threads.
 */
using CariVu.Services;
using Dental.Acquisition.Camera;
using System;
using System.ComponentModel;
using CariVu.Model;
using CariVu.Model.Media;

namespace CariVu.ViewModel
{
    public class VideoAcqViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        /// <summary>
        /// Locks the capture start, the frame handling and the completion so that frames cannot
        /// reach a recorder that is being set up or torn down.
        /// </summary>
        private readonly object _syncObject = new object();
        private readonly IMediaStorageService _mediaStorageService;
        private readonly IPatientService _patientService;
        private readonly IPreferencesService _preferences;
        private readonly IVideoSourceService _videoSourceService;
        private int _currentFrameIndex;
        private bool _isCapturing;
        private int _maxFrameIndex;
        private ITimedVideoRecorder _timedVideoRecorder;
        private IVideoAcquisition _video;
        private bool _videoModeEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoAcqViewModel" /> class.
        /// </summary>
        /// <param name="videoSourceService">The video source service.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="mediaStorageService">The media storage service.</param>
        /// <param name="patientService">The patient service.</param>
        /// <param name="applicationSessionService">The application session service.</param>
        public VideoAcqViewModel(IVideoSourceService videoSourceService,
            IPreferencesService preferences,
            IMediaStorageService mediaStorageService,
            IPatientService patientService,
            IApplicationSessionService applicationSessionService)
        {
            _videoSourceService = videoSourceService;
            _preferences = preferences;
            _applicationSessionService = applicationSessionService;

            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;
            _applicationSessionService.AcquireVideoEvent +=
                ApplicationSessionServiceOnAcquireVideoEvent;
            _applicationSessionService.CompleteVideoAcquireEvent +=
                ApplicationSessionServiceOnCompleteVideoAcquireEvent;
            // Starts from the saved preference; after that only the session service's VideoMode
            // property changes it.
            _videoModeEnabled = preferences.ModulePreferences.Modes == Modes.Video;

            _patientService = patientService;
            _mediaStorageService = mediaStorageService;
        }

        public int CurrentFrameIndex
        {
            get { return _currentFrameIndex; }
            set { Set(ref _currentFrameIndex, value); }
        }

        public int MaxFrameIndex
        {
            get { return _maxFrameIndex; }
            set { Set(ref _maxFrameIndex, value); }
        }

        private void ApplicationSessionServiceOnCompleteVideoAcquireEvent(object sender, EventArgs eventArgs)
        {
            // Before the first recording there is no recorder to stop.
            _timedVideoRecorder?.StopRecording();
        }

        private void ApplicationSessionServiceOnAcquireVideoEvent(object sender,
            Action<IMedia> action)
        {
            lock (_syncObject)
            {
                // Ignored when video mode is off, a recording is already running, or no patient is
                // loaded, which is tested as equal to an empty PatientDetails. The caller is then
                // called back with no media, so it stops waiting for this recording.
                if (!_videoModeEnabled ||
                    _isCapturing ||
                    _patientService.CurrentPatient.Equals(new PatientDetails()) )
                {
                    action(null);
                    return;
                }
                // A transillumination device produces CariVu media, and any other device produces
                // a photo.
                var mediaType = _videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination
                    ? SydaviaMediaType.CariVu
                    : SydaviaMediaType.Photo;
                var location = _preferences.ModulePreferences.SaveAsIntraOral
                    ? AcquisitionLocation.IntraOral
                    : AcquisitionLocation.ExtraOral;

                // The video is pre-staged under the current patient's external id at the source's
                // frame rate, before any frames arrive.
                _video = _mediaStorageService.PreStageVideo(_patientService.CurrentPatient.ExternalId,
                    _videoSourceService.ActiveVideoSource.FrameRate, mediaType, location);

                // In the completion callback, staging comes first, then the capture state is
                // reset, and only then does the requester get the finished video.
                _timedVideoRecorder = _video.StartRecording(5, () =>
                {
                    _video.Stage();
                    OnCaptureCompleted();
                    action(_video);
                });
                // The frame slider's range comes from the pre-staged video.
                MaxFrameIndex = _video.MaxIndex;
                _isCapturing = true;
                // Frames are subscribed only from here until OnCaptureCompleted, so idle frames
                // never reach the recorder.
                _videoSourceService.NewFrame += VideoSourceServiceOnNewFrame;
            }
        }

        private void ApplicationSessionServiceOnPropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // Only the VideoMode property is handled; other session property changes are ignored.
            if (e.PropertyName.Equals("VideoMode"))
            {
                _videoModeEnabled = _applicationSessionService.VideoMode;
            }
        }

        private void OnCaptureCompleted()
        {
            lock (_syncObject)
            {
                _videoSourceService.NewFrame -= VideoSourceServiceOnNewFrame;
                // Clearing the flag lets the next acquire request start a new recording.
                _isCapturing = false;
                CurrentFrameIndex = 0;
            }
        }

        private void VideoSourceServiceOnNewFrame(object sender, NewFrameEventArgs e)
        {
            lock (_syncObject)
            {
                // Frames that arrive after video mode is switched off or after capture has
                // finished are dropped.
                if (!_videoModeEnabled || !_isCapturing)
                {
                    return;
                }
                // The index is read before the frame is added, so it shows the recorder's position
                // before this frame.
                CurrentFrameIndex = _timedVideoRecorder?.CurrentIndex ?? 0;
                _timedVideoRecorder?.AddFrame(e.OriginalFrame, e.Context, e.PostProcessors);
            }
        }

        /// <summary>
        /// Invoked when this object is no longer used.
        /// </summary>
        public override void Cleanup()
        {
            // Removed here as well in case the view model is released while a recording is
            // running.
            _videoSourceService.NewFrame -= VideoSourceServiceOnNewFrame;
            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
            _applicationSessionService.AcquireVideoEvent -=
                ApplicationSessionServiceOnAcquireVideoEvent;
            _applicationSessionService.CompleteVideoAcquireEvent -=
                ApplicationSessionServiceOnCompleteVideoAcquireEvent;
            base.Cleanup();
        }
    }
}
