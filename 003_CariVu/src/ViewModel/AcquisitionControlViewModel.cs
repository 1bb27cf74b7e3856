/*
 * Drives the live-camera toolbar: play/pause, snapshot save, mirroring and the alignment overlay.
 * Camera power and play-status events from the video source service are marshalled onto the
 * dispatcher captured in the constructor and stored in IsPowerOn and IsPlaying, whose setters
 * trigger a command requery. Patient, session and module-preference notifications update a
 * loaded-patient flag, the display mode, the alignment availability and the orientation. Command
 * enablement is computed from all of these together. Cleanup, called directly or through Dispose,
 * detaches the six event subscriptions made in the constructor.
 */
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
	public class AcquisitionControlViewModel : CariVuViewModelBase
	{
		private readonly IApplicationSessionService _applicationSessionService;
		/// <summary>
		/// Captured at construction, and the camera event handlers call Invoke on it, so the view
		/// model must be created on the thread whose dispatcher owns the bound UI.
		/// </summary>
		private readonly Dispatcher _dispatcher;
		private readonly RelayCommand<bool> _mirrorCommand;
		private readonly IModulePreferences _modulePreferences;
		private readonly IPatientService _patientService;
		private readonly RelayCommand _playCommand;
		private readonly RelayCommand _saveCommand;
		private readonly RelayCommand _toggleCommand;
		private readonly IVideoSourceService _videoSourceService;
		private ICommand _alignmentCommand;
		private bool _animateSave;
		/// <summary>
		/// True only while the session's comparison image is of type CariVu; it is the whole
		/// CanExecute of AlignmentCommand.
		/// </summary>
		private bool _canAlign;
		private bool _inDisplayMode;
		private bool _isAlignment;
		private bool _isMirrored;
		private bool _isPlaying;
		private bool _isPowerOn;
		private ICommand _loadedCommand;
		private OrientationMode _orientationMode;
		/// <summary>
		/// False until a patient that is not equal to a fresh PatientDetails is present; gates
		/// play, toggle and save but not mirror or alignment.
		/// </summary>
		private bool _patientLoaded;

		public AcquisitionControlViewModel(
			IVideoSourceService videoSourceService,
			IPreferencesService preferencesService,
			IPatientService patientService,
			IApplicationSessionService applicationSessionService)
		{
			_dispatcher = Dispatcher.CurrentDispatcher;
			_videoSourceService = videoSourceService;
			_videoSourceService.PowerEvent += VideoSourceServiceOnPowerEvent;
			_videoSourceService.StatusEvent += VideoSourceServiceStatusChanged;

			_applicationSessionService = applicationSessionService;
			_applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;

			_patientService = patientService;
			_patientService.PatientChanging += PatientChanging;
			_patientService.PropertyChanged += PatientChanged;

			_modulePreferences = preferencesService.ModulePreferences;
			_modulePreferences.PropertyChanged += ModulePreferencesChanged;

			// Only intraoral devices use the stored orientation; every other device, or no active
			// source, falls back to Iop.
			OrientationMode = _videoSourceService.ActiveVideoSource?.DeviceType == DeviceTypes.Transillumination
				? _modulePreferences.OrientationMode
				: OrientationMode.Iop;

			// Play needs a loaded patient, power on and an active source. For single-click-acquire
			// sources it is also disabled while playing, so SingleClickAcquire=true with
			// IsPlaying=true gives false.
			_playCommand = new RelayCommand(Toggle,
				() => _patientLoaded && IsPowerOn && _videoSourceService.ActiveVideoSource != null &&
				      (!_videoSourceService.ActiveVideoSource.SingleClickAcquire || !IsPlaying));
			// Shares the Toggle action with play, but ignores the active source and the playing
			// state.
			_toggleCommand = new RelayCommand(Toggle, () => _patientLoaded && IsPowerOn);
			// Save needs the same base conditions, and then SingleClickAcquire must equal
			// IsPlaying: single-click sources save only while playing, other sources only while
			// paused.
			_saveCommand = new RelayCommand(SaveInvoke, () => _patientLoaded && IsPowerOn && 
			_videoSourceService.ActiveVideoSource != null && (( _videoSourceService.ActiveVideoSource.SingleClickAcquire && IsPlaying) ||  (!_videoSourceService.ActiveVideoSource.SingleClickAcquire && !IsPlaying)));
			// Mirroring is offered only while the preview plays; the bound parameter is the
			// current mirror state.
			_mirrorCommand = new RelayCommand<bool>(MirrorInvoke, isMirrored => IsPlaying);
			// Seeds both flags from the service, because the events report only later changes.
			IsPowerOn = videoSourceService.CameraPowerStatus == CameraPowerStatus.On;
			IsPlaying = !videoSourceService.IsPreviewPaused;
		}

		public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(OnLoaded));

		public bool InDisplayMode
		{
			get { return _inDisplayMode; }
			set { Set(ref _inDisplayMode, value); }
		}

		public ICommand PlayCommand => _playCommand;
		public ICommand ToggleCommand => _toggleCommand;
		public ICommand SaveCommand => _saveCommand;
		public ICommand MirrorCommand => _mirrorCommand;

		public ICommand AlignmentCommand
		{
			get { return _alignmentCommand ?? (_alignmentCommand = new RelayCommand<bool>(AlignmentInvoke, isAligned => _canAlign)); }
			set { Set(ref _alignmentCommand, value); }
		}

		/// <summary>
		/// Works as a pulse: Set notifies for true, then the field is reset to false without
		/// notification, so every later assignment of true is a change and notifies again, while
		/// assigning false notifies nothing.
		/// </summary>
		public bool AnimateSave
		{
			get { return _animateSave; }
			set
			{
				Set(ref _animateSave, value);
				_animateSave = false;
			}
		}

		public bool IsPowerOn
		{
			get { return _isPowerOn; }
			set
			{
				Set(ref _isPowerOn, value);
				// CommandWpf's RelayCommand listens to CommandManager.RequerySuggested, so this
				// re-evaluates CanExecute of the commands that read power.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool IsPlaying
		{
			get { return _isPlaying; }
			set
			{
				Set(ref _isPlaying, value);
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool IsMirrored
		{
			get { return _isMirrored; }
			set { Set(ref _isMirrored, value); }
		}

		public bool IsAlignment
		{
			get { return _isAlignment; }
			set { Set(ref _isAlignment, value); }
		}

		public OrientationMode OrientationMode
		{
			get { return _orientationMode; }
			set { Set(ref _orientationMode, value); }
		}

		

		/// <summary>
		/// Handles one session property per notification. A non-null AcquiredMedia pulses the save
		/// animation, and a null one falls through to the checks below.
		/// </summary>
		private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(_applicationSessionService.AcquiredMedia)) &&
			    _applicationSessionService.AcquiredMedia != null)
			{
				AnimateSave = true;
				return;
			}

			if (e.PropertyName.Equals(nameof(_applicationSessionService.ComparisonImage)))
			{
				// A null ComparisonImage yields false, disabling alignment.
				_canAlign = _applicationSessionService.ComparisonImage?.Type == SydaviaMediaType.CariVu;
				return;
			}

			if (e.PropertyName.Equals(nameof(_applicationSessionService.PresentationMedia)))
			{
				InDisplayMode = _applicationSessionService.PresentationMedia != null;
				return;
			}

			// Entering video mode calls AlignmentInvoke(true), which sets IsAlignment to false and
			// hides the overlay; leaving video mode changes nothing.
			if (e.PropertyName.Equals(nameof(_applicationSessionService.VideoMode)))
			{
				if (_applicationSessionService.VideoMode)
					AlignmentInvoke(true);
			}
		}

		/// <summary>
		/// Reapplies the constructor's orientation rule against the device that is active at load
		/// time; with no current patient, the loaded flag and the commands are left unchanged.
		/// </summary>
		private void OnLoaded()
		{
			OrientationMode = _videoSourceService.ActiveVideoSource?.DeviceType == DeviceTypes.Transillumination
				? _modulePreferences.OrientationMode
				: OrientationMode.Iop;

			if (_patientService.CurrentPatient == null)
				return;

			// A patient equal to a freshly constructed PatientDetails counts as no patient.
			_patientLoaded = !_patientService.CurrentPatient.Equals(new PatientDetails());
			_playCommand.RaiseCanExecuteChanged();
			_toggleCommand.RaiseCanExecuteChanged();
			_saveCommand.RaiseCanExecuteChanged();
			_mirrorCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Disables the patient-dependent commands while the patient switches; PatientChanged
		/// re-enables them once the new patient is known.
		/// </summary>
		private void PatientChanging(object sender, PatientChangingEventArgs e)
		{
			_patientLoaded = false;
			_playCommand.RaiseCanExecuteChanged();
			_toggleCommand.RaiseCanExecuteChanged();
			_saveCommand.RaiseCanExecuteChanged();
			_mirrorCommand.RaiseCanExecuteChanged();
		}

		private void PatientChanged(object sender, PropertyChangedEventArgs e)
		{
			var patient = _patientService.CurrentPatient;
			// Runs for any property change on the patient service and always recomputes from
			// CurrentPatient, treating null like an empty patient.
			_patientLoaded = patient != null && !patient.Equals(new PatientDetails());
			_playCommand.RaiseCanExecuteChanged();
			_toggleCommand.RaiseCanExecuteChanged();
			_saveCommand.RaiseCanExecuteChanged();
			_mirrorCommand.RaiseCanExecuteChanged();
		}

		private void VideoSourceServiceStatusChanged(object sender, CameraStatusEventArgs e)
		{
			// Invoke is synchronous, so the raising thread waits until the UI thread has updated
			// IsPlaying.
			_dispatcher.Invoke(() => IsPlaying = e.Status == CameraPlayPauseStatus.Play);
		}

		private void VideoSourceServiceOnPowerEvent(object sender, CameraPowerEventArgs cariVuCameraPowerEventArgs)
		{
			_dispatcher.Invoke(() => { IsPowerOn = cariVuCameraPowerEventArgs.Status == CameraPowerStatus.On; });
		}

		/// <summary>
		/// A new stored orientation is applied and pushed to the video only for transillumination
		/// devices. A LastDeviceUsed change re-reads power and preview state from the service.
		/// </summary>
		private void ModulePreferencesChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(_modulePreferences.OrientationMode)))
			{
				if (_videoSourceService.ActiveVideoSource?.DeviceType == DeviceTypes.Transillumination)
				{
					OrientationMode = _modulePreferences.OrientationMode;
					UpdateOrientation();
				}
			}
			else if (e.PropertyName.Equals(nameof(_modulePreferences.LastDeviceUsed)))
			{
				IsPowerOn = _videoSourceService.CameraPowerStatus == CameraPowerStatus.On;
				IsPlaying = !_videoSourceService.IsPreviewPaused;
			}
		}

		/// <summary>
		/// Decides from the service's paused flag rather than IsPlaying; IsPlaying changes later,
		/// when the StatusEvent arrives.
		/// </summary>
		private void Toggle()
		{
			if (_videoSourceService.IsPreviewPaused)
				_videoSourceService.Play();
			else
				_videoSourceService.Pause();
		}

		private void SaveInvoke()
		{
			AnimateSave = true;
			// The animation pulses before the snapshot is requested; with no active source,
			// nothing is triggered.
			_videoSourceService?.ActiveVideoSource?.TriggerSnapshot();
		}

		/// <summary>
		/// The argument is the current state, so passing false mirrors and passing true unmirrors;
		/// the new flip is then pushed to the video.
		/// </summary>
		private void MirrorInvoke(bool isMirrored)
		{
			IsMirrored = !isMirrored;
			UpdateOrientation();
		}

		private void AlignmentInvoke(bool isAligned)
		{
			// Same toggle convention as mirroring, and the resulting state drives the session's
			// overlay.
			IsAlignment = !isAligned;
			_applicationSessionService.DisplayOverlay = IsAlignment;
		}

		/// <summary>
		/// Mirroring is horizontal in Iop mode and vertical in Ior mode. For example, Ior with
		/// IsMirrored=true calls MirrorVideo(false, true), and IsMirrored=false gives (false,
		/// false) in any mode.
		/// </summary>
		private void UpdateOrientation()
		{
			var horizontal = OrientationMode == OrientationMode.Iop && IsMirrored;
			var vertical = OrientationMode == OrientationMode.Ior && IsMirrored;
			_videoSourceService.MirrorVideo(horizontal, vertical);
		}

		public override void Cleanup()
		{
			_videoSourceService.PowerEvent -= VideoSourceServiceOnPowerEvent;
			_videoSourceService.StatusEvent -= VideoSourceServiceStatusChanged;
			_modulePreferences.PropertyChanged -= ModulePreferencesChanged;
			_patientService.PropertyChanged -= PatientChanged;
			_patientService.PatientChanging -= PatientChanging;
			_applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
			base.Cleanup();
		}
	}
}
