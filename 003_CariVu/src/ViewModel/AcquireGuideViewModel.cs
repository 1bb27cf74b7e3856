/*
 * Works out whether acquisition guidance should be shown for the selected tooth and active camera,
 * and which way it points. Preference changes, camera play/pause and power events, and tooth
 * selection changes each recompute GuidanceOn. Every incoming frame recomputes Direction from the
 * frame's guidance result. The handlers share the _deviceOn flag, which holds whatever the latest
 * status, power or tooth event reported.
 */
using System;
using System.ComponentModel;
using CariVu.Algorithm.Utility;
using CariVu.Model;
using CariVu.Services;
using Dental.Acquisition.Camera;
using Dental.Teeth.Utility;

namespace CariVu.ViewModel
{
    public class AcquireGuideViewModel : CariVuViewModelBase
    {
        private readonly IModulePreferences _modulePreferences;
        private readonly IToothSelectionService _toothSelectionService;
        private readonly IVideoSourceService _videoSourceService;
        /// <summary>
        /// Last known camera state, overwritten by the play/pause status, the power status, or the
        /// preview-paused flag read on a tooth change.
        /// </summary>
        private bool _deviceOn;
        private int _direction;
        private bool _guidanceOn;
        private int _toothNumber;
        /// <summary>
        /// Latest per-frame guidance result, parsed from the frame parameters. It starts as None,
        /// so Direction stays 0 until a frame reports otherwise.
        /// </summary>
        private Exposure _exposure = Exposure.None;

        public AcquireGuideViewModel(IVideoSourceService videoSourceService, IPreferencesService preferencesService, IToothSelectionService toothSelectionService)
        {
            _videoSourceService = videoSourceService;
            _modulePreferences = preferencesService.ModulePreferences;
            _modulePreferences.PropertyChanged += ModulePreferencesPropertyChanged;
            _videoSourceService.NewFrame += VideoSourceServiceNewFrame;
            _videoSourceService.StatusEvent += VideoSourceServiceOnStatusChanged;
            _videoSourceService.PowerEvent += VideoSourceServiceOnPowerChanged;
            _toothSelectionService = toothSelectionService;
            _toothSelectionService.ActiveToothUpdated += ToothSelectionChange;
        }

        public int ToothNumber
        {
            get { return _toothNumber; }
            set { Set(ref _toothNumber, value); }
        }

        /// <summary>
        /// Set by UpdateDirection to -1, 0 or 1; 0 means no exposure was reported.
        /// </summary>
        public int Direction
        {
            get { return _direction; }
            set { Set(ref _direction, value); }
        }

        public bool GuidanceOn
        {
            get { return _guidanceOn; }
            private set { Set(ref _guidanceOn, value); }
        }

        private void ModulePreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateGuidanceOn();
        }

        private void VideoSourceServiceOnStatusChanged(object sender, CameraStatusEventArgs e)
        {
            _deviceOn = e.Status == CameraPlayPauseStatus.Play;
            UpdateGuidanceOn();
        }

        private void VideoSourceServiceOnPowerChanged(object sender, CameraPowerEventArgs e)
        {
            _deviceOn = e.Status == CameraPowerStatus.On;
            UpdateGuidanceOn();
        }

        /// <summary>
        /// Guidance shows only when every condition holds: a transillumination source, the device
        /// on, the ShowGuidance preference set, a tooth selected (number above 0), and that tooth a
        /// molar or bicuspid. With no active source the first test is false.
        /// </summary>
        private void UpdateGuidanceOn()
        {
            IVideoSource vs = _videoSourceService.ActiveVideoSource;
            GuidanceOn = vs?.DeviceType == DeviceTypes.Transillumination
                         && _deviceOn
                         && _modulePreferences.ShowGuidance
                         && ToothNumber > 0
                         && (Teeth.IsMolar(ToothNumber) || Teeth.IsBicuspid(ToothNumber));
        }

        private void VideoSourceServiceNewFrame(object sender, NewFrameEventArgs e)
        {
            _exposure = Exposure.None;
            // When the key is missing, areaValue stays null and TryParse fails on the null text.
            // When it is present, its text is parsed as an Exposure name.
            e.FrameParameters.TryGetValue("AcquisitionGuidanceProcessor", out var areaValue);
            Enum.TryParse(areaValue?.ToString(), out _exposure);
            UpdateDirection();
        }

        /// <summary>
        /// Lower teeth mirror the mapping. Right gives 1 for an upper tooth and -1 for a lower one,
        /// and Left gives the reverse. Both leaves Direction at its previous value, and an Exposure
        /// value outside the listed cases throws.
        /// </summary>
        private void UpdateDirection()
        {
            var lowerTooth = Teeth.IsLowerTooth(ToothNumber);
            switch (_exposure)
            {
                case Exposure.None:
                    Direction = 0;
                    break;
                case Exposure.Right:
                    Direction = lowerTooth ? -1 : 1;
                    break;
                case Exposure.Left:
                    Direction = lowerTooth ? 1 : -1;
                    break;
                case Exposure.Both:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ToothSelectionChange(object sender, ToothChangeArgs e)
        {
            ToothNumber = e.ToothNumber;
            // Tooth 0 means no selection: Direction is left as it is, and UpdateGuidanceOn turns
            // guidance off through its ToothNumber > 0 test.
            if (ToothNumber != 0)
                UpdateDirection();
            // The device state is read from the preview right away instead of waiting for the next
            // status event, so guidance reflects the camera as soon as the tooth changes.
            _deviceOn = !_videoSourceService.IsPreviewPaused;
            UpdateGuidanceOn();
        }

        public override void Cleanup()
        {
            _videoSourceService.NewFrame -= VideoSourceServiceNewFrame;
            _videoSourceService.StatusEvent -= VideoSourceServiceOnStatusChanged;
            _toothSelectionService.ActiveToothUpdated -= ToothSelectionChange;
            base.Cleanup();
        }
    }
}
