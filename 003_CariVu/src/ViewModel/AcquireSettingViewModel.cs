/*
 * Backs the acquisition settings panel. It holds the capture mode (still or video), the workflow
 * mode (manual, series or fast series), the export choice, and a settings sidebar with its own
 * page navigation. Mode changes are written through to module preferences, the session service,
 * the video source service and the series navigator. Every module preference change is then
 * committed on a background task. Events from the series navigator, session, patient, preferences
 * and video source list feed back into the same properties, and Cleanup detaches the five handlers
 * the constructor attaches.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CariVu.Model;
using CariVu.Modules;
using CariVu.Properties;
using CariVu.Services;
using CariVu.View;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
	public class AcquireSettingViewModel : ViewModelBase
	{
		private readonly IApplicationSessionService _applicationSessionService;
		/// <summary>
		/// Read once from the license at construction. It decides whether EOAvailable can be true
		/// while in video mode.
		/// </summary>
		private readonly bool _canSaveVideo;
		private readonly INavigationService _localNavigationService;
		private readonly INavigationService _navigationService;
		private readonly IPatientService _patientService;
		private readonly IPreferencesService _preferencesService;
		private readonly ISeriesNavigator _seriesNavigator;
		private readonly IVideoSourceService _videoSourceService;
		/// <summary>
		/// Set when a non-null source is chosen through ActiveVideoSource. It is consumed on the
		/// next ShowingSettings change to refresh the main navigation.
		/// </summary>
		private bool _changedDevice;
		private ICommand _customCommand;
		private bool _eoAvailable;
		private bool _fastSupported = true;
		private bool _isManualMode;
		private bool _isSeries;
		private bool _isSeriesFast;
		private bool _isStillMode;
		private bool _isVideoMode;
		private ICommand _manualModeCommand;
		private NavigationLocation _selectedLocation;
		private ICommand _seriesCommand;
		private ICommand _seriesFastModeCommand;
		private ICommand _seriesModeCommand;
		private bool _showSidebar;
		private ICommand _sidebarCommand;
		private bool _saveAsIop = true;
		private bool _seriesSupported = true;

        public AcquireSettingViewModel(
			IPreferencesService preferencesService, 
			ISeriesNavigator seriesNavigator, 
			INavigationService navigationService,
			IVideoSourceService videoSourceService,
			ILicenseProvider licenseProvider,
			IPatientService patientService,
			IApplicationSessionService applicationSessionService)
        {
            _seriesNavigator = seriesNavigator;
            _seriesNavigator.SeriesFinished += SeriesNavigatorOnSeriesFinished;
            _navigationService = navigationService;
            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;
            string skipped;
            _canSaveVideo = licenseProvider.CanSaveVideo(out skipped);
            _preferencesService = preferencesService;
            ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;
            _patientService = patientService;
            _patientService.PropertyChanged += OnPatientChanged;

			// These setters run before _videoSourceService is assigned. At that point the
			// ActiveVideoSource getter's null-conditional returns null, so IsVideoMode = false
			// computes EOAvailable as true. Because the field starts false, setting IsManualMode
			// to true also clears the navigator's current series name.
			IsManualMode = true;
			IsVideoMode = false;
			IsStillMode = true;

			// The sidebar's pages are driven by a separate navigation service inside the named
			// container, apart from the main navigation service.
			var localNavigationService = new NavigationService("AcquireSettingsContainer");
			localNavigationService.AddPage<SessionSettings>(Resources.DeviceSettingsTooltip, "IOPhoto");
			localNavigationService.AddPage<PreferencesPage>(Resources.AppSettingsTooltip, "Settings");
			_localNavigationService = localNavigationService;

            _videoSourceService = videoSourceService;
            VideoSources.CollectionChanged += VideoSourcesOnCollectionChanged;

            VideoCommand = new RelayCommand(ToggleVideo);
            StillCommand = new RelayCommand(Still);
            ShowSidebar = applicationSessionService.ShowingSettings;
			PopulatePopularSeries();
        }

		/// <summary>
		/// Opening the sidebar selects its first page and rebuilds PopularSeries from the
		/// navigator. It then marks the first entry whose name equals the navigator's current
		/// series as selected. Closing it only stores the value.
		/// </summary>
		public bool ShowSidebar
		{
			get { return _showSidebar; }
			set
			{
				Set(ref _showSidebar, value);
				if (!_showSidebar)
					return;

				SelectedLocation = NavigableLocations.First();
				PopulatePopularSeries();
				foreach (var series in PopularSeries.Where(series => series.AcquisitionSeries.Name.Equals(_seriesNavigator.CurrentSeriesName)))
				{
					series.IsSelected = true;
					break;
				}
			}
		}

		public ObservableCollection<SeriesViewModel> PopularSeries { get; } = new ObservableCollection<SeriesViewModel>();

		public ICommand SidebarCommand => _sidebarCommand ?? (_sidebarCommand = new GalaSoft.MvvmLight.Command.RelayCommand(SidebarClick));

		public ICommand LoadedCommand => new RelayCommand(OnPageLoaded);

		public System.Collections.Generic.IEnumerable<NavigationLocation> NavigableLocations => _localNavigationService.NavigableLocations;

		public bool FastSupported
		{
			get { return _fastSupported; }
			private set { Set(ref _fastSupported, value); }
		}

		/// <summary>
		/// Always Hidden, whatever FastSupported is.
		/// </summary>
		public Visibility FastAvailable => Visibility.Hidden;

		public bool SeriesSupported
		{
			get { return _seriesSupported; }
			private set { Set(ref _seriesSupported, value); }
		}

		public NavigationLocation SelectedLocation
		{
			get { return _selectedLocation; }
			set
			{
				Set(ref _selectedLocation, value);
				// Selecting a location immediately navigates the sidebar to that page's key.
				_localNavigationService.NavigateTo(_selectedLocation.SourceKey);
			}
		}

		public IModulePreferences ModulePreferences => _preferencesService.ModulePreferences;

		public ObservableCollection<IVideoSource> VideoSources => _videoSourceService.VideoSources;

		/// <summary>
		/// Setting a non-null source flags the device change and re-applies the fast, export and
		/// still-mode rules for it. Setting null only clears the service's source.
		/// </summary>
		public IVideoSource ActiveVideoSource
		{
			get { return _videoSourceService?.ActiveVideoSource; }
			set
			{
				_videoSourceService.ActiveVideoSource = value;
				if (value == null)
					return;
				_changedDevice = true;
				ActiveVideoSourceUpdate();
			}
		}

		public ICommand VideoCommand { get; }

		public ICommand StillCommand { get; }

		/// <summary>
		/// Video mode turns off fast and series support and recomputes EOAvailable. That value is
		/// true only with a video license or still mode, and a non-transillumination source. For
		/// example, entering video without the license gives false, which in turn forces SaveAsIop
		/// to true. Entering video from a series mode falls back to manual, and the chosen mode is
		/// saved to preferences and the session.
		/// </summary>
		public bool IsVideoMode
		{
			get { return _isVideoMode; }
			set
			{
				Set(ref _isVideoMode, value);
				FastSupported = !value;
				SeriesSupported = !value;
				EOAvailable = (_canSaveVideo || !value) && (!(ActiveVideoSource?.DeviceType == DeviceTypes.Transillumination));

                if (value && !IsManualMode)
					ManualModeInvoke(IsManualMode);
                _preferencesService.ModulePreferences.Modes = IsVideoMode ? Modes.Video : Modes.Still;
                _applicationSessionService.VideoMode = IsVideoMode;                
			}
		}

		public bool IsStillMode
		{
			get { return _isStillMode; }
			set { Set(ref _isStillMode, value); }
		}

		/// <summary>
		/// Turning this off forces SaveAsIop on, so the export setting cannot stay off while
		/// EOAvailable is false.
		/// </summary>
		public bool EOAvailable
		{
			get { return _eoAvailable; }
			set
			{
				Set(ref _eoAvailable, value);
				if (!value)
					SaveAsIop = true;
			}
		}

		public bool SaveAsIop
		{
			get { return _saveAsIop; }
			set
			{
				Set(ref _saveAsIop, value);
				_preferencesService.ModulePreferences.SaveAsIntraOral = value;
			}
		}

		/// <summary>
		/// Equal values return early, so the series name is cleared only on a real switch into
		/// manual mode.
		/// </summary>
		public bool IsManualMode
		{
			get { return _isManualMode; }
			set
			{
				if (_isManualMode == value)
					return;
				Set(ref _isManualMode, value);
				if (!value)
					return;

				_seriesNavigator.CurrentSeriesName = string.Empty;
			}
		}

		public bool IsSeries
		{
			get { return _isSeries; }
			set { Set(ref _isSeries, value); }
		}

		public bool IsSeriesFast
		{
			get { return _isSeriesFast; }
			set
			{
				Set(ref _isSeriesFast, value);
				// Passed to the video source service so acquisition uses fast capture while this
				// mode is on.
				_videoSourceService.FastAcquire = value;
			}
		}

		public ICommand ManualModeCommand
		{
			get { return _manualModeCommand ?? (_manualModeCommand = new RelayCommand<bool>(ManualModeInvoke)); }
			set { Set(ref _manualModeCommand, value); }
		}

		public ICommand SeriesModeCommand
		{
			get { return _seriesModeCommand ?? (_seriesModeCommand = new RelayCommand<bool>(SeriesModeInvoke)); }
			set { Set(ref _seriesModeCommand, value); }
		}

		public ICommand SeriesFastModeCommand
		{
			get { return _seriesFastModeCommand ?? (_seriesFastModeCommand = new RelayCommand<bool>(SeriesFastModeInvoke)); }
			set { Set(ref _seriesFastModeCommand, value); }
		}

		public ICommand CustomCommand
		{
			get { return _customCommand ?? (_customCommand = new RelayCommand(CustomInvoke)); }
			set { Set(ref _customCommand, value); }
		}

		public ICommand SeriesCommand
		{
			get { return _seriesCommand ?? (_seriesCommand = new RelayCommand<SeriesViewModel>(SeriesInvoke)); }
			set { Set(ref _seriesCommand, value); }
		}

		/// <summary>
		/// Only flips the session flag. The sidebar opens or closes when the session raises
		/// ShowingSettings and ApplicationSessionServiceOnPropertyChanged copies the value back.
		/// </summary>
		private void SidebarClick()
		{
			_applicationSessionService.ShowingSettings = !ShowSidebar;
		}

		/// <summary>
		/// Each load closes the sidebar and returns to manual mode when the current series is ad
		/// hoc. It then re-applies the active source's rules.
		/// </summary>
		private void OnPageLoaded()
		{
			ShowSidebar = false;
			if (_seriesNavigator.CurrentSeriesType == SeriesTypes.AdHoc)
				ManualModeInvoke(IsManualMode);
			ActiveVideoSourceUpdate();
		}

		private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("ShowingSettings"))
			{
				// The flag is read and cleared before ShowSidebar is set, so one device change
				// causes at most one Refresh.
				bool changedDevice = _changedDevice;
				_changedDevice = false;
				ShowSidebar = _applicationSessionService.ShowingSettings;
			    if (changedDevice)
			    {
			        _navigationService.Refresh();
			    }
			}
		}

		private void VideoSourcesOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			// The first source to arrive becomes active. After a removal, if the active source is
			// gone or unset, the first remaining source replaces it. Removing the last source
			// changes nothing.
			if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && VideoSources.Count == 1)
			{
				ActiveVideoSource = VideoSources[0];
				ActiveVideoSourceUpdate();
			}
			else if (args.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && VideoSources.Count > 0)
			{
				if (ActiveVideoSource == null || !VideoSources.Contains(ActiveVideoSource))
				{
					ActiveVideoSource = VideoSources[0];
					ActiveVideoSourceUpdate();
				}
			}
		}

		/// <summary>
		/// Finishing a series drops back to manual mode; see ManualModeInvoke.
		/// </summary>
		private void SeriesNavigatorOnSeriesFinished(object sender, System.EventArgs eventArgs)
		{
			ManualModeInvoke(IsManualMode);
		}

		private void PopulatePopularSeries()
		{
			PopularSeries.Clear();
			foreach (var series in _seriesNavigator.PopularSeries)
				PopularSeries.Add(new SeriesViewModel(series));
		}

		private void Still()
		{
			IsStillMode = true;
			IsVideoMode = false;
		}

		private void ToggleVideo()
		{
			IsVideoMode = true;
			IsStillMode = false;
		}

		private void OnPatientChanged(object sender, PropertyChangedEventArgs obj)
		{
			IsVideoMode = false;
		}

		private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName.Equals("LastDeviceUsed"))
			{
				RaisePropertyChanged("ActiveVideoSource");
			}
			Ok();
		}

		/// <summary>
		/// The commit runs on the thread pool and is not awaited, so any error it raises is not
		/// seen here.
		/// </summary>
		private void Ok()
		{
			Task.Run(() => { _preferencesService.CommitChanges(); });
		}

		/// <summary>
		/// For a transillumination source, EOAvailable becomes false, which forces SaveAsIop to
		/// true, so the next check always switches to still mode. Fast series falls back to manual
		/// only if video mode is still on at the last check.
		/// </summary>
		private void ActiveVideoSourceUpdate()
		{
            if (_videoSourceService.ActiveVideoSource == null)
				return;
			_videoSourceService.FastAcquire = IsSeriesFast;

			FastSupported = !IsVideoMode;
            
			EOAvailable = (_canSaveVideo || IsStillMode) && (!(_videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination));
			
			if (_videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination && SaveAsIop )
				Still();
            if (!FastSupported && IsSeriesFast)
				ManualModeInvoke(IsManualMode);
		}

		/// <summary>
		/// isManual is the caller's current manual flag. The method moves to the opposite state
		/// unless it is already manual. For example, ManualModeInvoke(IsManualMode) with
		/// IsManualMode false sets it true, clears IsSeries and IsSeriesFast, and deselects every
		/// popular series. With IsManualMode true it does nothing. Leaving manual sets both
		/// IsSeries and IsSeriesFast true.
		/// </summary>
		private void ManualModeInvoke(bool isManual)
		{
            if (IsManualMode & isManual)
				return;
            IsManualMode = !isManual;
            IsSeries = IsSeriesFast = !IsManualMode;
			if (!IsManualMode)
				return;
			foreach (var series in PopularSeries)
				series.IsSelected = false;
		}

		/// <summary>
		/// Uses the same toggle pattern: IsSeries becomes the opposite of isSeries, and the other
		/// two flags become the opposite of IsSeries. The first popular series is then chosen if
		/// none is selected. With an empty list, SeriesInvoke receives null and returns.
		/// </summary>
		private void SeriesModeInvoke(bool isSeries)
		{
			if (IsSeries & isSeries)
				return;
			IsSeries = !isSeries;
			IsManualMode = IsSeriesFast = !IsSeries;
			if (!PopularSeries.Any(series => series.IsSelected))
				SeriesInvoke(PopularSeries.FirstOrDefault());
		}

		/// <summary>
		/// Mirrors SeriesModeInvoke for the fast flag. Turning fast on also turns IsManualMode and
		/// IsSeries off.
		/// </summary>
		private void SeriesFastModeInvoke(bool isSeries)
		{
			if (IsSeriesFast & isSeries)
				return;
			IsSeriesFast = !isSeries;
			IsManualMode = IsSeries = !IsSeriesFast;
			if (!PopularSeries.Any(series => series.IsSelected))
				SeriesInvoke(PopularSeries.FirstOrDefault());
		}

		private void CustomInvoke()
		{
			_navigationService.NavigateTo(NavigationConstants.SeriesSelection);
		}

		/// <summary>
		/// Selecting a series sets its flag and makes it the navigator's current series. Other
		/// entries keep their IsSelected state.
		/// </summary>
		private void SeriesInvoke(SeriesViewModel series)
		{
			if (series == null)
				return;
			series.IsSelected = true;
			_seriesNavigator.CurrentSeriesName = series.AcquisitionSeries.Name;
		}

		public override void Cleanup()
		{
			ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
			VideoSources.CollectionChanged -= VideoSourcesOnCollectionChanged;
			_seriesNavigator.SeriesFinished -= SeriesNavigatorOnSeriesFinished;
			_patientService.PropertyChanged -= OnPatientChanged;
            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
            base.Cleanup();
		}
	}
}
