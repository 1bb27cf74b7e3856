/*
 * Runs the capture page: it tracks whether a tooth series is being acquired and keeps the tooth
 * map, compare and acquire controls in step with the session, preferences and series navigator.
 * The constructor subscribes to those sources and to the video source's license events. When new
 * media is acquired during a series, the series' usage count is bumped once per series start and
 * auto-advance moves the navigator on. Page load replays the button animation states and starts or
 * restarts the video source. On the first load only, it requests the current patient; each patient
 * change then resets the series and enables the controls.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using CariVu.BangLib;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using CariVu.View;
using GalaSoft.MvvmLight.CommandWpf;


namespace CariVu.ViewModel
{
    public class CaptureViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly NavigationService _licensedDeviceNavigationService;
        private readonly ILicenseProvider _licenseProvider;
        private readonly IModulePreferences _modulePreferences;
        private readonly IPatientService _patientService;
        private readonly IPreferencesService _preferencesService;
        private readonly ISeriesNavigator _seriesNavigator;
        private readonly IVideoSourceService _videoSourceService;
        private bool _acquiringSeries;
        private bool _hideCompareFast;
        private bool _hideToothMapFast;
        private bool _isAcquireMode;
        private bool _observeSeriesUsage;

        private readonly IToothSelectionService _toothSelectionService;
        private ICommand _pageLoadedCommand;
        private ICommand _pageUnloadedCommand;
        private bool _showToothNumber;
        private ICommand _sidebarCommand;
        private ICommand _toggleToothMapCommand;
        /// <summary>
        /// Tooth map visibility saved when a series starts and restored when it ends, since a
        /// series forces the map visible.
        /// </summary>
        private bool _displayToothMapAfterSeries;
        /// <summary>
        /// Starts true so the acquire controls stay disabled until a patient is present.
        /// </summary>
        private bool _disableControls = true;
        private bool _displayToothMap = true;
        private bool _licenseCheckComplete = true;
        /// <summary>
        /// True only until the first page load has requested the patient; later loads skip that
        /// step and the patient subscription.
        /// </summary>
        private bool _requestPatient = true;

        public CaptureViewModel(IPreferencesService preferencesService, IVideoSourceService videoSourceService, ISeriesNavigator seriesNavigator, 
            ILicenseProvider licenseProvider, IPatientService patientService, IApplicationSessionService applicationSessionService, 
            IToothSelectionService toothSelectionService)
        {
            _preferencesService = preferencesService;
            _modulePreferences = preferencesService.ModulePreferences;

            _seriesNavigator = seriesNavigator;
            _seriesNavigator.PropertyChanged += SeriesNavigatorOnPropertyChanged;

            _toothSelectionService = toothSelectionService;

            _videoSourceService = videoSourceService;
            _videoSourceService.EnforceLicense += EnforceLicense;

            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;

            _licenseProvider = licenseProvider;
            _patientService = patientService;

            _modulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;

            // Chained assignment sets both the session's mode and this view model's mode to the
            // opposite of UseCompareMode, so UseCompareMode true gives false for both.
            IsAcquireMode = _applicationSessionService.AcquireMode = !_modulePreferences.UseCompareMode;
            DisplayToothMap = _displayToothMapAfterSeries = _modulePreferences.DisplayToothMap;
            ShowToothNumber = _modulePreferences.ToothMapNumbered;

            // A separate navigation service for the named container, switching it between the live
            // feed and the device licensing page during license enforcement.
            _licensedDeviceNavigationService = new NavigationService("VideoFeedLicenseContainer");
            _licensedDeviceNavigationService.AddPage<VideoFeedView>();
            _licensedDeviceNavigationService.AddPage<LicensingPageDevice>();
        }

        public bool AcquiringSeries
        {
            get { return _acquiringSeries; }
            set
            {
                // The early return keeps a repeated true from saving the forced map visibility
                // over the user's own setting.
                if (_acquiringSeries == value)
                {
                    return;
                }

                Set(() => AcquiringSeries, ref _acquiringSeries, value);

                if (value)
                {
                    // Starting a series remembers the current map visibility and forces the map
                    // visible; ending it restores the saved value.
                    _displayToothMapAfterSeries = DisplayToothMap;
                    DisplayToothMap = true;
                }
                else
                {
                    DisplayToothMap = _displayToothMapAfterSeries;
                    // Pulses the fast-hide flag: if the map was hidden it goes true then false,
                    // replaying the button's hide/show animation; if shown, both writes are false.
                    HideToothMapFast = !_displayToothMapAfterSeries;
                    HideToothMapFast = false;
                }
            }
        }

        public bool DisableControls
        {
            get { return _disableControls; }
            set
            {
                Set(() => DisableControls, ref _disableControls, value);
                // Also tells the video source to discard hardware button clicks while the controls
                // are disabled.
                _videoSourceService.DiscardButtonClicks(value);
            }
        }

        public ICommand PageLoadedCommand => _pageLoadedCommand ?? (_pageLoadedCommand = new RelayCommand(OnPageLoaded));

        public ICommand PageUnloadedCommand => _pageUnloadedCommand ?? (_pageUnloadedCommand = new RelayCommand(OnPageUnloaded));

        public ICommand ToggleToothMapCommand => _toggleToothMapCommand ?? (_toggleToothMapCommand = new RelayCommand(OnToggleToothMap));
 
        public bool IsAcquireMode
        {
            get { return _isAcquireMode; }
            set { Set(() => IsAcquireMode, ref _isAcquireMode, value); }
        }

        public bool ShowToothNumber
        {
            get { return _showToothNumber; }
            set { Set(() => ShowToothNumber, ref _showToothNumber, value); }
        }

        public bool DisplayToothMap
        {
            get { return _displayToothMap; }
            set
            {
                Set(() => DisplayToothMap, ref _displayToothMap, value);

                if (!value)
                {
                    // Hiding the map clears the active tooth selection to 0.
                    _toothSelectionService.ActiveTeeth = 0;
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the image compare button should quickly toggle its visibility
        /// </summary>
        public bool HideCompareFast
        {
            get { return _hideCompareFast; }
            
            set { Set(() => HideCompareFast, ref _hideCompareFast, value); }
        }

        /// <summary>
        ///  Gets or sets a value indicating whether the tooth map button should quickly toggle its visibility
        /// </summary>
        public bool HideToothMapFast
        {
            get { return _hideToothMapFast; }
            
            set { Set(() => HideToothMapFast, ref _hideToothMapFast, value); }
        }

        public ICommand SidebarCommand => _sidebarCommand ?? (_sidebarCommand = new GalaSoft.MvvmLight.Command.RelayCommand(HideSidebar));

        /// <summary>
        /// Gets or sets a value indicating whether the license check has completed.
        /// </summary>
        public bool LicenseCheckComplete
        {
            get { return _licenseCheckComplete; }
            set { Set(() => LicenseCheckComplete, ref _licenseCheckComplete, value); }
        }

        private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only when new acquired media arrives, not when it is cleared to null.
            if (e.PropertyName.Equals("AcquiredMedia") && _applicationSessionService.AcquiredMedia != null)
            {
                if (_applicationSessionService.AcquiredMedia.PresentMedia)
                {
                    // The acquired item decides whether it is shown at once.
                    _applicationSessionService.PresentationMedia = _applicationSessionService.AcquiredMedia.Media;
                }

                if (!AcquiringSeries)
                {
                    return;
                }

                // Armed by SetCurrentSeries, so usage is counted once per series start, on its
                // first acquisition; e.g. a stored count of 3 for the current series becomes 4 and
                // is committed.
                if (_observeSeriesUsage)
                {
                    if (_modulePreferences.SeriesUsage.ContainsKey(_seriesNavigator.CurrentSeriesName))
                    {
                        _modulePreferences.SeriesUsage[_seriesNavigator.CurrentSeriesName]++;
                    }
                    else
                    {
                        _modulePreferences.SeriesUsage[_seriesNavigator.CurrentSeriesName] = 1;
                    }

                    _preferencesService.CommitChanges();
                    _observeSeriesUsage = false;
                }

                // Async void, so this handler returns before the delay and advance complete.
                AutoAdvance(_applicationSessionService.AcquiredMedia.Media);
            }
            else if (e.PropertyName.Equals("PresentationMedia") && _applicationSessionService.PresentationMedia == null)
            {
                // Clearing the presented media resumes the live feed.
                _videoSourceService.Play();
            }
            else if (e.PropertyName.Equals("AcquireMode"))
            {
                IsAcquireMode = _applicationSessionService.AcquireMode;
            }

            // Checked on its own rather than in the chain above, since it is independent of those
            // property names.
            if (e.PropertyName.Equals("ShowingSettings"))
            {
                // disable acquire button when in settings mode, to prevent overlapping of pixel transformations and buggy capture resutls
                DisableControls = _applicationSessionService.ShowingSettings;
            }
        }

        /// <summary>
        /// Blocks button clicks for 1 ms with fast acquire, otherwise 2000 ms, then rechecks
        /// AcquiringSeries because the series may have ended during the wait.
        /// </summary>
        private async void AutoAdvance(IMedia obj)
        {
            _videoSourceService.DiscardButtonClicks(true);
            await Task.Delay(TimeSpan.FromMilliseconds(_videoSourceService.FastAcquire ? 1 : 2000));
            _videoSourceService.DiscardButtonClicks(false);

            if (!AcquiringSeries)
            {
                return;
            }

            // If the media's tooth number matches the current range's integer form, the series
            // moves on; otherwise it re-targets the current range instead of advancing.
            if (obj.ToothNumber == _seriesNavigator.CurrentToothRange.ToRangeInt())
            {
                _seriesNavigator.Advance();
            }
            else
            {
                _seriesNavigator.SkipTo(_seriesNavigator.CurrentToothRange);
            }

            // Resumes the live feed for the next capture.
            _videoSourceService.Play();
        }

        private void EnforceLicense(object sender, DeviceLicenseEnforcementEventArgs e)
        {
            // Stays false until one of the navigation paths below marks the check complete.
            LicenseCheckComplete = false;
            _licenseProvider.GetLicenseDetails(e.ComponentName, (practice, phone, isFull, expires, statusMessage, exception) =>
            {
                if (isFull)
                {
                    NavigateToVideoFeed(e);
                    return;
                }

                // When license screens are hidden, a trial is tried silently and the license page
                // is shown only if it is refused or close to expiry.
                if (_modulePreferences.HideLicenseScreens)
                {
                    DateTime currentDateTime = DateTime.UtcNow;
                    DateTime expireDateTime = DateTime.UtcNow;

                    // On a failed parse TryParseExact sets the value to DateTime.MinValue, giving
                    // a large negative day count and so the license page.
                    DateTime.TryParseExact(expires, BangLibExtensions.DateFormats, null, DateTimeStyles.None, out expireDateTime);
                    double licenseDaysLeft = (expireDateTime - currentDateTime).TotalDays;

                    _licenseProvider.UseTrialLicense(e.ComponentName, practice, phone,
                    delegate(bool canUseTrial, string status)
                    {
                        // E.g. an expiry 10 days away with trial allowed goes to the feed; 3 days
                        // away shows the license page.
                        if (canUseTrial && licenseDaysLeft > 5)
                        {
                            NavigateToVideoFeed(e);
                        }
                        else
                        {
                            NavigateToLicense(e);
                        }
                    });
                }
                else
                {
                    NavigateToLicense(e);
                }
            });
        }

        private void NavigateToLicense(DeviceLicenseEnforcementEventArgs e)
        {
            // The license page gets an action that, once licensing succeeds, performs the same
            // three steps as NavigateToVideoFeed.
            _licensedDeviceNavigationService.NavigateTo(typeof(LicensingPageDevice).Name, new DeviceLicenseAction(e.ComponentName, delegate
            {
                _licensedDeviceNavigationService.NavigateTo(typeof(VideoFeedView).Name);
                e.OnLicensed();
                LicenseCheckComplete = true;
            }));
        }

        private void NavigateToVideoFeed(DeviceLicenseEnforcementEventArgs e)
        {
            _licensedDeviceNavigationService.NavigateTo(typeof(VideoFeedView).Name);
            // Signals the event's raiser that the component is licensed before the check is marked
            // complete.
            e.OnLicensed();
            LicenseCheckComplete = true;
        }

        private void SeriesNavigatorOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName.Equals("CurrentSeriesName") || propertyChangedEventArgs.PropertyName.Equals("IsPrimary"))
            {
                SetCurrentSeries();
            }
        }

        private void SetCurrentSeries()
        {
            // The series is reset whenever its name or IsPrimary changes. A series type of AdHoc
            // means no series, so acquisition stops driving auto-advance.
            _seriesNavigator.Reset();

            AcquiringSeries = _seriesNavigator.CurrentSeriesType != SeriesTypes.AdHoc;
            // Usage counting is armed only for a real series, not AdHoc.
            _observeSeriesUsage = AcquiringSeries;
        }

        private void OnToggleToothMap()
        {
            DisplayToothMap = !DisplayToothMap;
        }

        private void OnPageUnloaded()
        {
            // If the session raises this change, the session handler also re-enables the controls.
            _applicationSessionService.ShowingSettings = false;
        }

        private void OnPageLoaded()
        {
            // Run a series of state changes that resets button and image states to the defaults in their near correct sequence.

            // toggle the buttons through their show/hide animation to their default states
            HideCompareFast = HideToothMapFast = false;
            // After both flags are cleared, they are set to the current mode and map state so
            // their animations start from known values.
            HideCompareFast = IsAcquireMode;
            HideToothMapFast = !DisplayToothMap;

            // True on the first load, keeping controls disabled until a patient is set.
            DisableControls = _requestPatient;

            // toggle the button though a hide/show to clear any stale sate
            HideCompareFast = HideToothMapFast = false;
                
            // if the video fell away, then initialize it, else simply rerun the current feed
            if (_videoSourceService.ActiveVideoSource == null)
            {
                _videoSourceService.Initialize();
            }
            else
            {
                _videoSourceService.ActiveVideoSource = _videoSourceService.ActiveVideoSource;
            }

            if (!_requestPatient)
            {
                return;
            }

            RequestPatient();
        }

        private void RequestPatient()
        {
            _requestPatient = false;
            // A default PatientDetails means no patient yet; in that case the series is set up on
            // the first patient change instead.
            if (!_patientService.CurrentPatient.Equals(new PatientDetails()))
            {
                PatientChanged();
            }

            // Subscribed once, since _requestPatient is cleared above; every patient service
            // property change resets the series.
            _patientService.PropertyChanged += OnPatientChanged;
        }

        private void OnPatientChanged(object sender, PropertyChangedEventArgs e)
        {
            PatientChanged();
        }

        private void PatientChanged()
        {
            SetCurrentSeries();

            DisableControls = false;
        }

        private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName.Equals("ToothMapNumbered"))
            {
                ShowToothNumber = _modulePreferences.ToothMapNumbered;
            }
            else if (propertyChangedEventArgs.PropertyName.Equals("DisplayToothMap"))
            {
                // Goes through the DisplayToothMap setter, so turning the map off in preferences
                // also clears the active teeth.
                DisplayToothMap = _modulePreferences.DisplayToothMap;
            }
        }

        private void HideSidebar()
        {
            _applicationSessionService.ShowingSettings = false;
        }

        /// <summary>
        /// Tears down the video source and unsubscribes from the session, preferences, series
        /// navigator and patient service before base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            _videoSourceService.TearDown();

            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;

            _modulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;

            _seriesNavigator.PropertyChanged -= SeriesNavigatorOnPropertyChanged;

            _patientService.PropertyChanged -= OnPatientChanged;
            
            base.Cleanup();
        }
    }
}
