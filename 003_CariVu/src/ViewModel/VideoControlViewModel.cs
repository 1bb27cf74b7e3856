/*
 * Drives the video toolbar: recording a clip, reviewing it with play, pause, rewind and repeat,
 * saving a still, and returning to the live preview. Record plays the preview and sends a pedal
 * acquire message; the session's AcquireVideoEvent then marks recording, a second Record completes
 * it, and the resulting AcquiredMedia switches the toolbar to showing the recorded video. Playback
 * commands go to the session service as VideoControlAction values. Power changes are marshalled
 * onto the dispatcher captured at construction.
 */
using System;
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
	public class VideoControlViewModel : CariVuViewModelBase
	{

		private readonly IApplicationSessionService _applicationSessionService;
		private readonly Dispatcher _dispatcher;
		private readonly IPatientService _patientService;
		private readonly IPreferencesService _preferencesService;
		private readonly RelayCommand _recordCommand;
		private readonly RelayCommand _returnCommand;
		private readonly RelayCommand _saveCommand;
		private readonly IVideoSourceService _videoSourceService;
		private bool _animateSave;
		private ICommand _backCommand;
		private bool _displayingVideo;
		private bool _handleDeviceClicks;
		private bool _isPlaying;
		private bool _isPowerOn;
		private bool _isRecording;
		private bool _isRepeat;
		private ICommand _loadedCommand;
		private bool _patientLoaded;
		private ICommand _playCommand;
		private ICommand _repeatCommand;
		private bool _showReturn;

		public VideoControlViewModel(
			IPreferencesService preferences,
			IVideoSourceService videoSourceService,
			IPatientService patientService,
			IApplicationSessionService applicationSessionService)
		{
			_dispatcher = Dispatcher.CurrentDispatcher;
			_videoSourceService = videoSourceService;
			_videoSourceService.PowerEvent += VideoSourceServiceOnPowerEvent;
			// Record needs a patient and power and is disabled while a recorded video is shown;
			// Return and Save instead require a shown video.
			_recordCommand = new RelayCommand(Record, () => _patientLoaded && IsPowerOn && !DisplayingVideo);
			_returnCommand = new RelayCommand(Return, () => _patientLoaded && DisplayingVideo);
			_saveCommand = new RelayCommand(Save, () => _patientLoaded && DisplayingVideo);

			_patientService = patientService;
			_patientService.PropertyChanged += PatientChanged;
			_patientService.PatientChanging += PatientChanging;

			_applicationSessionService = applicationSessionService;
			_applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;
			_applicationSessionService.AcquireVideoEvent += ApplicationSessionServiceOnAcquireVideoEvent;

			// Starts from the preference mode and is later overwritten from the session's
			// VideoMode.
			_handleDeviceClicks = preferences.ModulePreferences.Modes == Modes.Video;

			_preferencesService = preferences;
			_preferencesService.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;

			IsPowerOn = videoSourceService.CameraPowerStatus == CameraPowerStatus.On;
		}

		public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(OnLoaded));

		public bool DisplayingVideo
		{
			get { return _displayingVideo; }
			set
			{
				Set(ref _displayingVideo, value);
				// Record, Return and Save all read DisplayingVideo, so this forces their
				// re-evaluation.
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool ShowReturn
		{
			get { return _showReturn; }
			set
			{
				Set(ref _showReturn, value);
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public ICommand RecordCommand => _recordCommand;
		public ICommand ReturnCommand => _returnCommand;

		public bool IsRecording
		{
			get { return _isRecording; }
			set { Set(ref _isRecording, value); }
		}

		public ICommand PlayCommand
		{
			get { return _playCommand ?? (_playCommand = new RelayCommand(PlayPauseInvoke)); }
			set { Set(ref _playCommand, value); }
		}

		/// <summary>
		/// Local state, set by Play and Pause before the session acts; no requery here, since no
		/// command in this class reads it.
		/// </summary>
		public bool IsPlaying
		{
			get { return _isPlaying; }
			set { Set(ref _isPlaying, value); }
		}

		public ICommand RepeatCommand => _repeatCommand ?? (_repeatCommand = new RelayCommand<bool>(ToggleRepeatCommand));

		public ICommand BackCommand => _backCommand ?? (_backCommand = new RelayCommand(Back));

		public bool IsRepeat
		{
			get { return _isRepeat; }
			set { Set(ref _isRepeat, value); }
		}

		public bool IsPowerOn
		{
			get { return _isPowerOn; }
			set
			{
				Set(ref _isPowerOn, value);
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public ICommand SaveCommand => _saveCommand;

		public bool AnimateSave
		{
			get { return _animateSave; }
			// Same pulse as the acquisition toolbar: the field drops back to false right after
			// notifying, so every true assignment notifies.
			set
			{
				Set(ref _animateSave, value);
				_animateSave = false;
			}
		}

		/// <summary>
		/// The action argument is not used here; the event only switches the toolbar into the
		/// recording state.
		/// </summary>
		private void ApplicationSessionServiceOnAcquireVideoEvent(object sender, Action<IMedia> action)
		{
			IsRecording = true;
			DisplayingVideo = false;
			ShowReturn = false;
		}

		private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(_applicationSessionService.AcquiredMedia)) &&
			    _applicationSessionService.AcquiredMedia != null)
			{
				// A non-null AcquiredMedia is handled only while recording; otherwise it is
				// ignored.
				if (!IsRecording)
					return;
				IsRecording = false;
				DisplayingVideo = true;
				ShowReturn = true;
				_videoSourceService.Pause();
				return;
			}

			if (e.PropertyName.Equals(nameof(_applicationSessionService.PresentationMedia)))
			{
				// Non-video presentation media, or null, turns the video display off. Playback is
				// reset in either case, then ShowReturn follows DisplayingVideo.
				DisplayingVideo = _applicationSessionService.PresentationMedia is IVideo;
				InitializePlayback();
				ShowReturn = DisplayingVideo;
			}

			if (e.PropertyName.Equals(nameof(_applicationSessionService.VideoMode)))
			{
				_handleDeviceClicks = _applicationSessionService.VideoMode;
				// ShowReturn ends up as the inverse of the session's VideoMode.
				ShowReturn = !_handleDeviceClicks;
			}
		}

		private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(nameof(_preferencesService.ModulePreferences.LastDeviceUsed)))
			{
				IsPowerOn = _videoSourceService.CameraPowerStatus == CameraPowerStatus.On;
				IsPlaying = !_videoSourceService.IsPreviewPaused;
			}
		}

		private void OnLoaded()
		{
			// With no current patient, the loaded flag keeps its previous value.
			if (_patientService.CurrentPatient == null)
				return;

			_patientLoaded = !_patientService.CurrentPatient.Equals(new PatientDetails());
			_recordCommand.RaiseCanExecuteChanged();
			_saveCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Blocks recording while the patient switches; PatientChanged re-evaluates it once
		/// CurrentPatient is known.
		/// </summary>
		private void PatientChanging(object sender, PatientChangingEventArgs e)
		{
			_patientLoaded = false;
			_recordCommand.RaiseCanExecuteChanged();
		}

		private void PatientChanged(object sender, PropertyChangedEventArgs e)
		{
			var patient = _patientService.CurrentPatient;
			_patientLoaded = patient != null && !patient.Equals(new PatientDetails());
			_recordCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Clears IsPlaying, rewinds, then pauses, so a newly shown video sits paused at its start.
		/// </summary>
		private void InitializePlayback()
		{
			IsPlaying = false;
			Back();
			Pause();
		}

		/// <summary>
		/// IsRecording becomes true only when the session raises AcquireVideoEvent; after that, the
		/// next call completes the acquisition instead of starting one.
		/// </summary>
		public virtual void Record()
		{
			if (!IsRecording)
			{
				_videoSourceService.Play();
				MessengerInstance.Send(new PedalActionMessage(PedalActionEvent.Acquire, true));
			}
			else
			{
				_applicationSessionService.CompleteVideoAcquire();
			}
		}

		/// <summary>
		/// Puts the recorded clip back at its paused start, then resumes the live camera preview.
		/// </summary>
		private void Return()
		{
			InitializePlayback();
			_videoSourceService.Play();
		}

		/// <summary>
		/// Decides from the local IsPlaying flag, not from the session. Every SendVideoCommand call
		/// also passes a callback that clears IsPlaying whenever the session invokes it.
		/// </summary>
		private void PlayPauseInvoke()
		{
			if (IsPlaying)
				Pause();
			else
				Play();

		}

		private void Play()
		{
			IsPlaying = true;
			_applicationSessionService.SendVideoCommand(VideoControlAction.Play, () => { IsPlaying = false; });
		}

		private void Pause()
		{
			IsPlaying = false;
			_applicationSessionService.SendVideoCommand(VideoControlAction.Pause, () => { IsPlaying = false; });
		}

		/// <summary>
		/// The argument is the current repeat state: false gives IsRepeat true and sends RepeatOn.
		/// </summary>
		private void ToggleRepeatCommand(bool obj)
		{
			IsRepeat = !obj;
			var repeatCommand = IsRepeat ? VideoControlAction.RepeatOn : VideoControlAction.RepeatOff;
			_applicationSessionService.SendVideoCommand(repeatCommand, () => { IsPlaying = false; });
		}

		private void Back()
		{
			_applicationSessionService.SendVideoCommand(VideoControlAction.Back, () => { IsPlaying = false; });
		}

		private void VideoSourceServiceOnPowerEvent(object sender,
			CameraPowerEventArgs cariVuCameraPowerEventArgs)
		{
			// Reads the status before the dispatcher call, so the lambda captures only that value.
			var powerEvent = cariVuCameraPowerEventArgs.Status;
			_dispatcher.Invoke(() => { IsPowerOn = powerEvent == CameraPowerStatus.On; });
		}

		/// <summary>
		/// Detaches these handlers so the services stop calling into this instance after cleanup.
		/// </summary>
		public override void Cleanup()
		{
			_videoSourceService.PowerEvent -= VideoSourceServiceOnPowerEvent;
			_preferencesService.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
			_patientService.PropertyChanged -= PatientChanged;
			_patientService.PatientChanging -= PatientChanging;
			_applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
			base.Cleanup();
		}

		private void Save()
		{
			// Pauses playback first, then pulses the save animation and asks the session to pull a
			// still.
			Pause();
			AnimateSave = true;
			_applicationSessionService.PullStill();
		}
	}
}
