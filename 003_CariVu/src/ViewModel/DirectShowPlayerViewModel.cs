/*
 * Turns video source frames and stills into the displayed frame and into staged media. Live frames
 * are exposed as CurrentFrame. A pedal acquire or a new still either stages a still through media
 * storage and publishes it as the session's acquired media on the captured dispatcher, then pauses
 * the preview, or in video mode starts or finishes a recording. Session, tooth selection and
 * preference changes clear CurrentFrame so the overlay refreshes.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Windows.Threading;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using Dental.Acquisition.Camera;

namespace CariVu.ViewModel
{ 
    public class DirectShowPlayerViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        /// <summary>
        /// Dispatcher of the constructing thread; staging and publishing are marshalled onto it
        /// from event and callback threads.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private readonly IMediaStorageService _mediaStorageService;
        private readonly IModulePreferences _modulePreferences;
        private readonly IPatientService _patientService;
        private readonly IPedalService _pedalService;
        private readonly IToothSelectionService _toothSelectionService;
        private readonly IVideoSourceService _videoSourceService;
        /// <summary>
        /// True from the start of a recording until its completion callback runs.
        /// </summary>
        private bool _capturingVideo;
        private NewFrameEventArgs _currentFrame;
        /// <summary>
        /// Set by a pedal snapshot request, used by the next still, then reset to true.
        /// </summary>
        private bool _presentMediaAfterAcquisition = true;

        public DirectShowPlayerViewModel(IVideoSourceService videoSourceService, IPreferencesService preferences, IPedalService pedalService, 
            IMediaStorageService mediaStorageService, IToothSelectionService toothSelectionService, IPatientService patientService, 
            IApplicationSessionService applicationSessionService)
        {
            _dispatcher = Dispatcher.CurrentDispatcher;

            _patientService = patientService;

            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;

            _modulePreferences = preferences.ModulePreferences;
            _modulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;

            _videoSourceService = videoSourceService;
            _videoSourceService.NewFrame += VideoSourceServiceNewFrame;
            _videoSourceService.NewStill += VideoSourceServiceNewStill;
            // Multi-select is allowed with no active source or any source other than
            // transillumination.
            _applicationSessionService.AllowMultiSelect = _videoSourceService.ActiveVideoSource == null || !(_videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination);

            _pedalService = pedalService;

            _toothSelectionService = toothSelectionService;
            _toothSelectionService.ActiveToothUpdated += ToothSelectionServiceOnActiveToothUpdated;

            MessengerInstance.Register<PedalActionMessage>(this, PedalAction);

            _mediaStorageService = mediaStorageService;
        }


        public NewFrameEventArgs CurrentFrame
        {
            get { return _currentFrame; }
            private set { Set(() => CurrentFrame, ref _currentFrame, value); }
        }

        #region events

        private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("PresentationMedia"))
            {
                // Only single-click-acquire sources clear the frame when the presented media
                // changes.
                if (_videoSourceService.ActiveVideoSource == null || !_videoSourceService.ActiveVideoSource.SingleClickAcquire)
                {
                    return;
                }
                
                // when the presentation media is cleared, then clear the underlying frame as well
                CurrentFrame = null;
            }
            else if (e.PropertyName.Equals("VideoMode"))
            {
                CurrentFrame = null;
            }
        }

        private void ToothSelectionServiceOnActiveToothUpdated(object sender, ToothChangeArgs toothChangeArgs)
        {
            // if the teeth has been changed in single-click, then refresh the smart overlay
            // if in capture acquire mode, then, do not refresh until the next acquire completes
            if (_videoSourceService.ActiveVideoSource == null || !_videoSourceService.ActiveVideoSource.SingleClickAcquire)
            {
                return;
            }

            CurrentFrame = null;
        }

        private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName.Equals("LastDeviceUsed"))
            {
                CurrentFrame = null;
                // A device change clears the frame and recomputes multi-select for the new source.
                _applicationSessionService.AllowMultiSelect = !(_videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination);
            }
        }

        private void PedalAction(PedalActionMessage message)
        {
            switch (message.Action)
            {
                case PedalActionEvent.Acquire:
                    // Video mode toggles recording; otherwise the presentation choice is stored
                    // and a snapshot triggered, whose still arrives later through NewStill.
                    if (_modulePreferences.Modes == Modes.Video)
                    {
                        HandleVideoAcquisition();
                    }
                    else
                    {
                        _presentMediaAfterAcquisition = message.PresentMediaAfterAcquisition;
                        _videoSourceService.ActiveVideoSource?.TriggerSnapshot();
                    }

                    break;

                default:
                    // Only Acquire is handled. Any other pedal action throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void AddStillMedia(NewFrameEventArgs e, bool presentMediaAfterAcquisition = true)
        {
            // Transillumination devices store as CariVu media, and all other devices as Photo.
            SydaviaMediaType mediaType = _videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination ? SydaviaMediaType.CariVu : SydaviaMediaType.Photo;
            // SaveAsIntraOral picks the acquisition location stored with the still.
            AcquisitionLocation acquisitionLocation = _modulePreferences.SaveAsIntraOral ? AcquisitionLocation.IntraOral : AcquisitionLocation.ExtraOral;
            // Staged under the current patient's external id with the original frame, its context
            // and post-processors.
            IStillImage result = _mediaStorageService.StageStillImage(_patientService.CurrentPatient.ExternalId, e.OriginalFrame, e.Context, e.PostProcessors, mediaType, acquisitionLocation);
            _applicationSessionService.AcquiredMedia = new AcquiredMedia(result, presentMediaAfterAcquisition);
        }

        private void VideoSourceServiceNewFrame(object sender, NewFrameEventArgs e)
        {
            CurrentFrame = e;
        }

        private void VideoSourceServiceNewStill(object sender, NewFrameEventArgs e)
        {
            // Stills without a frame are ignored.
            if (e.Frame == null)
            {
                return;
            }

            if (_modulePreferences.Modes == Modes.Video)
            {
                HandleVideoAcquisition();
                
            }
            else if (_videoSourceService.IsPreviewPaused && _videoSourceService.ActiveVideoSource.SingleClickAcquire)
            {
                _videoSourceService.Play();
            }
            else
            {
                // we need to wait for the dispatcher to complete the add image to do so. 
                _dispatcher.Invoke(() => AddStillMedia(e, _presentMediaAfterAcquisition));
                // Reset after use so a pedal's choice applies only to the still it triggered.
                _presentMediaAfterAcquisition = true;
            
                // pause the video feed after launching the grab
                _videoSourceService.Pause();
            }
        }

        private void HandleVideoAcquisition()
        {
            // A trigger while recording completes it; otherwise a paused preview is resumed first,
            // and only a running preview starts a new recording.
            if (_capturingVideo)
            {
                _dispatcher.Invoke(() => _applicationSessionService.CompleteVideoAcquire());
            }
            else
            {
                if (_videoSourceService.IsPreviewPaused)
                {
                    _videoSourceService.Play();
                }
                else
                {
                    _capturingVideo = true;
                    _applicationSessionService.AcquireVideo(video =>
                    {
                        // The callback may come from another thread. The flag is cleared before
                        // publishing, so the next trigger starts a fresh recording. No video means
                        // the recording was never started, and nothing is published.
                        _capturingVideo = false;
                        if (video != null)
                            _dispatcher.Invoke(() => _applicationSessionService.AcquiredMedia = new AcquiredMedia(video));
                    });
                }
            }
        }

        /// <summary>
        /// Stops the pedal service and removes the preference, tooth selection and session handlers
        /// before base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            _pedalService.Stop();
            _modulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
            _toothSelectionService.ActiveToothUpdated -= ToothSelectionServiceOnActiveToothUpdated;
            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;

            base.Cleanup();
        }

        #endregion
    }
}
