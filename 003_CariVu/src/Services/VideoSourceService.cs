/*
 * Manages which camera is active and relays its frames, stills, status and power events to the
 * rest of the application. Initialize picks a source from the module preferences. The
 * ActiveVideoSource setter unhooks and tears down the previous source before hooking up the new
 * one, setting its capture mode and context callback, and asking EnforceLicense subscribers to run
 * its initialization. Hardware buttons arrive through DeviceAction and become preview toggles,
 * acquire messages or tooth navigation on the dispatcher thread. The tooth number, mirror flags
 * and FastAcquire are kept in fields that the context callback reads each time it builds a
 * context.
 */
using CariVu.Model;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using CariVu.ViewModel;

namespace CariVu.Services
{
    public class VideoSourceService : IVideoSourceService
    {
        private readonly IBangLibPreferences _bangLibPreferences;
        /// <summary>
        /// Captured on the constructing thread; button actions are marshalled back to it.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        private readonly Logging.IApplicationLogger _logger;
        private readonly IModulePreferences _modulePreferences;
        private readonly IToothSelectionService _toothSelectionService;
        private readonly IVideoSourceAuthority _videoSourceAuthority;
        /// <summary>
        /// Set by MirrorVideo and read only by the acquisition context callback.
        /// </summary>
        private bool _applyFlipX;
        private bool _applyFlipY;
        private IVideoSource _activeVideoSource;
        /// <summary>
        /// Last tooth reported by the tooth selection service, copied into each acquisition
        /// context.
        /// </summary>
        private int _currentFdiToothNo;
        /// <summary>
        /// When true, DeviceAction drops every hardware button action.
        /// </summary>
        private bool _ignoreCaptureButtons = false;
        public VideoSourceService(IPreferencesService preferencesService, IVideoSourceAuthority videoSourceAuthority,
                                  Logging.IApplicationLogger logger, IToothSelectionService toothSelectionService)
        {
            _bangLibPreferences = preferencesService.BangLibPreferences;
            _modulePreferences = preferencesService.ModulePreferences;
            _modulePreferences.PropertyChanged += ModulePreferencesChanged;
            _videoSourceAuthority = videoSourceAuthority;
            _logger = logger;
            _dispatcher = Dispatcher.CurrentDispatcher;
            // Starts as Off until the camera reports its first power event.
            CameraPowerStatus = CameraPowerStatus.Off;

            _toothSelectionService = toothSelectionService;
            _toothSelectionService.ActiveToothUpdated += ToothSelectionServiceOnActiveToothUpdated;
        }

        public void MirrorVideo(bool flipX, bool flipY)
        {
            _applyFlipX = flipX;
            _applyFlipY = flipY;
        }

        public void Play()
        {
            // IsPreviewPaused is true when no source is active, so Play then reaches no source and
            // Pause does nothing.
            if (IsPreviewPaused)
            {
                ActiveVideoSource?.PreviewContinue();
            }
        }

        public void Pause()
        {
            if (IsPreviewPaused == false)
            {
                ActiveVideoSource?.PreviewPause();
            }
        }

        public void DiscardButtonClicks(bool ignore)
        {
            _ignoreCaptureButtons = ignore;
        }

        #region Video Source

        public ObservableCollection<IVideoSource> VideoSources => _videoSourceAuthority.VideoSources;

        public event EventHandler<DeviceLicenseEnforcementEventArgs> EnforceLicense;
        public event EventHandler<NewFrameEventArgs> NewFrame;
        public event EventHandler<NewFrameEventArgs> NewStill;
        public event EventHandler<CameraStatusEventArgs> StatusEvent;
        public event EventHandler<CameraPowerEventArgs> PowerEvent;

        public void PreviewContinue()
        {
            ActiveVideoSource?.PreviewContinue();
        }

        public void PreviewPause()
        {
            ActiveVideoSource?.PreviewPause();
        }

        public CameraPowerStatus CameraPowerStatus { get; private set; }
        /// <summary>
        /// With no active source the preview counts as paused.
        /// </summary>
        public bool IsPreviewPaused => ActiveVideoSource?.IsPreviewPaused ?? true;

        public void Initialize()
        {
            // LastDeviceUsed is matched by device address; lastDevice is null when no source has
            // that address.
            var lastDevice = VideoSources.FirstOrDefault(v => v.DeviceAddress.Equals(_modulePreferences.LastDeviceUsed));
            // Default uses the last device, and CariVu takes the first transillumination source.
            // Any other modality prefers the last device if it is a photo camera, then the first
            // photo camera, then the first transillumination source. If that yields nothing, the
            // first source of any kind is used, so the result stays null only when the list is
            // empty.
            switch (_modulePreferences.PreferredModality)
            {
                case AcquisitionModality.Default:
                    ActiveVideoSource = lastDevice;
                    break;
                case AcquisitionModality.CariVu:
                    ActiveVideoSource = VideoSources.FirstOrDefault(v => v.DeviceType == DeviceTypes.Transillumination);
                    break;
                default:
                    ActiveVideoSource = (lastDevice?.DeviceType == DeviceTypes.Photo ? lastDevice : null)
                                     ?? VideoSources.FirstOrDefault(v => v.DeviceType == DeviceTypes.Photo)
                                     ?? VideoSources.FirstOrDefault(v => v.DeviceType == DeviceTypes.Transillumination);
                    break;
            }

            if (ActiveVideoSource == null)
            {
                ActiveVideoSource = VideoSources.FirstOrDefault();
            }
        }

        public IVideoSource ActiveVideoSource
        {
            get { return _activeVideoSource; }
            set
            {
                // Clearing an empty source is a no-op; returning here also keeps the equality
                // branch below from dereferencing a null source.
                if (_activeVideoSource == null && value == null)
                {
                    return;
                }

                // Reselecting the current source keeps its subscriptions and only re-raises
                // license enforcement with its initialization, as happens when Initialize reruns
                // and picks the same device.
                if (_activeVideoSource == value)
                {
                    EnforceLicense?.Invoke(this, new DeviceLicenseEnforcementEventArgs(_activeVideoSource.LicenseComponentName, () => { _activeVideoSource.Initialize(); }));
                    return;
                }

                // The old source is unhooked and torn down before the new value is checked, so a
                // rejected value leaves no source active.
                if (_activeVideoSource != null)
                {
                    _activeVideoSource.NewFrame -= OnVideoSourceNewFrame;
                    _activeVideoSource.NewStill -= OnVideoSourceNewStill;
                    _activeVideoSource.ActionEvent -= DeviceAction;
                    _activeVideoSource.PowerEvent -= OnPowerEvent;
                    _activeVideoSource.ErrorEvent -= OnErrorEvent;
                    _activeVideoSource.StatusEvent -= OnStatusEvent;

                    _activeVideoSource.TearDown();
                    _activeVideoSource = null;
                }

                if (value == null)
                {
                    return;
                }

                // A source that is not in VideoSources is ignored, leaving ActiveVideoSource null.
                if (VideoSources.Contains(value) == false)
                {
                    return;
                }

                _activeVideoSource = value;

                _activeVideoSource.NewFrame += OnVideoSourceNewFrame;
                _activeVideoSource.NewStill += OnVideoSourceNewStill;
                _activeVideoSource.ActionEvent += DeviceAction;
                _activeVideoSource.PowerEvent += OnPowerEvent;
                _activeVideoSource.ErrorEvent += OnErrorEvent;
                _activeVideoSource.StatusEvent += OnStatusEvent;
                // Still mode maps to still capture; every other mode maps to video capture.
                _activeVideoSource.CaptureMode = _modulePreferences.Modes == Modes.Still ? DeviceCaptureMode.Still : DeviceCaptureMode.Video;

                SetupContextCallback(_activeVideoSource);

                // The source's Initialize is not called here; it is passed as a callback to
                // EnforceLicense subscribers, and it does not run when there are none.
                EnforceLicense?.Invoke(this, new DeviceLicenseEnforcementEventArgs(_activeVideoSource.LicenseComponentName, () => { _activeVideoSource.Initialize(); }));
                // Persisted so that the next Initialize in Default modality reselects this device.
                _modulePreferences.LastDeviceUsed = _activeVideoSource.DeviceAddress;
            }
        }

        public bool SupportsFeature(ApplicationFeature feature)
        {
            // With no active source, every feature is reported as supported, even one not listed
            // below.
            if (ActiveVideoSource == null)
            {
                return true;
            }

            switch (feature)
            {
                // The alignment aid needs a transillumination device; features not listed here
                // fall to false.
                case ApplicationFeature.AlignmentAid:
                    return ActiveVideoSource.DeviceType == DeviceTypes.Transillumination;

                case ApplicationFeature.Any:
                case ApplicationFeature.VideoAcquisition:
                case ApplicationFeature.ComparisonMode:
                case ApplicationFeature.ClearVu:
                case ApplicationFeature.CustomSeries:
                case ApplicationFeature.ImageFiltering:
                    return true;

                default:
                    return false;
            }
        }

        public bool FastAcquire { get; set; }

        public void TearDown()
        {
            // Setting the source to null after the authority is disposed unhooks and tears down
            // the active source through the setter.
            _videoSourceAuthority.Dispose();
            ActiveVideoSource = null;
        }

        public void DisplayConfiguration()
        {
            ActiveVideoSource?.DisplayConfiguration();
        }

        #endregion Video Source

        #region Event Handlers

        private void ToothSelectionServiceOnActiveToothUpdated(object sender, ToothChangeArgs toothChangeArgs)
        {
            _currentFdiToothNo = toothChangeArgs.ToothNumber;
        }

        private void ModulePreferencesChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_modulePreferences.Modes):
                    if (ActiveVideoSource != null)
                    {
                        // The current source switches capture mode right away; with no source, the
                        // mode is applied when a source is next set.
                        ActiveVideoSource.CaptureMode = _modulePreferences.Modes == Modes.Still ? DeviceCaptureMode.Still : DeviceCaptureMode.Video;
                    }
                    break;

                case nameof(_modulePreferences.PreferredModality):
                    // Reruns source selection, which may replace the active source or re-raise
                    // EnforceLicense for the same one.
                    Initialize();
                    break;
            }
        }

        private void OnVideoSourceNewStill(object sender, NewFrameEventArgs e)
        {
            NewStill?.Invoke(sender, e);
        }

        private void OnVideoSourceNewFrame(object sender, NewFrameEventArgs e)
        {
            NewFrame?.Invoke(sender, e);
        }

        private void OnPowerEvent(object sender, CameraPowerEventArgs e)
        {
            // The status is stored before the switch, so it updates even for an unknown status
            // that throws below; in that case PowerEvent is not forwarded.
            CameraPowerStatus = e.Status;
            switch (e.Status)
            {
                case CameraPowerStatus.On:
                    ActiveVideoSource?.PreviewContinue();
                    break;

                case CameraPowerStatus.Off:
                case CameraPowerStatus.Disconnected:
                    ActiveVideoSource?.PreviewPause();
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Forwarded with the camera as sender rather than this service, as are frames, stills
            // and status events.
            PowerEvent?.Invoke(sender, e);
        }

        private void OnErrorEvent(object sender, CameraErrorEventArgs e)
        {
            _logger?.Error($"Camera error {e?.Exception.Message}\r\n{e?.Exception?.StackTrace}");
        }

        private void OnStatusEvent(object sender, CameraStatusEventArgs e)
        {
            StatusEvent?.Invoke(sender, e);
        }

        private void DeviceAction(object sender, ButtonActionEventArgs e)
        {
            if (_ignoreCaptureButtons)
            {
                return;
            }

            switch (e.Action)
            {
                case CameraAction.PreviewPauseContinue:
                    PreviewPause(_modulePreferences.Modes);
                    return;

                case CameraAction.Acquire:
                    // With FastAcquire set, the button sends no acquire message here; FastAcquire
                    // instead reaches the source through each acquisition context.
                    if (FastAcquire)
                    {
                        break;
                    }

                    // Dispatcher.Invoke runs the send synchronously on the constructing thread and
                    // blocks the camera's event thread until it finishes.
                    _dispatcher.Invoke(() => Messenger.Default.Send(new PedalActionMessage(PedalActionEvent.Acquire, true)));
                    break;

                case CameraAction.Next:
                    _dispatcher.Invoke(() => _toothSelectionService.NavigateToothMap(NavigationDirection.Next));
                    break;

                case CameraAction.Prev:
                    _dispatcher.Invoke(() => _toothSelectionService.NavigateToothMap(NavigationDirection.Previous));
                    break;

                default:
                    // Any other action throws back into whatever raised the camera's ActionEvent.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Focus button toggles: a paused preview always resumes, but a live one pauses only in
        /// Still mode.
        /// </summary>
        private void PreviewPause(Modes mode)
        {
            if (IsPreviewPaused)
            {
                PreviewContinue();
                return;
            }

            if (mode == Modes.Still)
            {
                PreviewPause();
            }
        }

        #endregion Event Handlers

        #region Acquisition Context Handling

        private void SetupContextCallback(IVideoSource videoSource)
        {
            // The lambda reads fields and preferences when it runs, not when it is set, so later
            // mirror, tooth or preference changes show up in the next context. Only the device
            // name is tied to the source passed here.
            videoSource.CurrentContextCallback = () => new AcquisitionContext
                                                       {
                                                           OrientationMode = _modulePreferences.OrientationMode,
                                                           FlippedView = _bangLibPreferences.FlippedView,
                                                           ApplyFlipX = _applyFlipX,
                                                           ApplyFlipY = _applyFlipY,
                                                           CurrentFdiToothNo = _currentFdiToothNo,
                                                           FastAcquire = FastAcquire,
                                                           GuidanceSensitivity = _modulePreferences.GuidanceSensitivity,
                                                           GuidanceEnabled = _modulePreferences.ShowGuidance,
                                                           DeviceName = videoSource.DeviceName
                                                       };
        }

        #endregion Acquisition Context Handling
    }
}
