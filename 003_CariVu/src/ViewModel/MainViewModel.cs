/*
 * Drives the main window. It keeps the window title, the patient-change prompt, the dialog overlay
 * and a shutdown flag in step with events from the patient, session and dialog services and from
 * the messenger. The prompt is shown when a patient change starts or the patient service raises an
 * error. It is hidden when the patient changes, a comparison image arrives or the change is
 * cancelled. On load, license details decide whether navigation goes to the license page or the
 * capture page. Commands are created on first use and cached, and SetCulture applies the preferred
 * or bridged culture to the thread and to WPF elements.
 */
using CariVu.BangLib;
using CariVu.Model.Dialog;
using CariVu.Modules;
using CariVu.Properties;
using CariVu.Services;

using Dental.Acquisition.Camera;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace CariVu.ViewModel
{
    public class MainViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly IClipboardService _clipboardService;
        private readonly ILicenseProvider _licenseProvider;
        private readonly IDialogMessageService _messageService;
        private readonly INavigationService _navigationService;
        private readonly IPatientService _patientService;
        private readonly IPreferencesService _preferences;
        private readonly ITitleBarGenerator _titleBarGenerator;
        private readonly IToothSelectionService _toothSelectionService;
        private readonly IPatientBridgeProvider _patientBridgeProvider;
        /// <summary>
        /// Resolved once at construction; OnHelpClicked does nothing while it is null or empty.
        /// </summary>
        private readonly string _userManualPath;
        private readonly IVideoSourceService _videoSourceService;
        private ICommand _aboutCommand;
        private ICommand _helpCommand;
        private bool _isShuttingDown;
        private ICommand _loadedCommand;
        private IDialogMessage _overlayMessage;
        private bool _patientPromptVisible;
        private ICommand _redoCommand;
        private ICommand _shutdownCommand;
        private ICommand _undoCommand;
        private string _windowTitle;
        private bool _trialVersion;

        public MainViewModel(INavigationService navigationService, ILicenseProvider licenseProvider,
            IDialogMessageService messageService, IClipboardService clipboardService,
            IStoragePathProvider storagePathProvider, ITitleBarGenerator titleBar,
            IVideoSourceService videoSourceService, IPreferencesService preferences,
            IToothSelectionService toothSelectionService, IPatientService patientService,
            IApplicationSessionService applicationSessionService, IPatientBridgeProvider patientBridgeProvider)
        {
            _navigationService = navigationService;
            _licenseProvider = licenseProvider;
            _messageService = messageService;
            _clipboardService = clipboardService;
            _titleBarGenerator = titleBar;
            _preferences = preferences;
            _videoSourceService = videoSourceService;
            _toothSelectionService = toothSelectionService;
            _patientService = patientService;
            _patientService.PropertyChanged += OnPatientChanged;
            _patientService.RaiseError += PatientServiceOnRaiseError;
            _patientService.PatientChanging += OnPatientChanging;
            _patientService.ComparisonImageChangeEvent += PatientServiceOnComparisonImageChangeEvent;
            _patientBridgeProvider = patientBridgeProvider;
            _applicationSessionService = applicationSessionService;
            _applicationSessionService.CancelChangePatientEvent += ApplicationSessionServiceOnCancelChangePatientEvent;
            _userManualPath = storagePathProvider.GetUserManual();

            _messageService.MessageRaised += MessageServiceMessageRaised;
            // Only messages sent with the RequestShutdown token reach ShutdownRequested. The
            // handler just raises IsShuttingDown and does not invoke the message's callback.
            MessengerInstance.Register<NotificationMessageAction>(this, ShutdownNotificationTokens.RequestShutdown, ShutdownRequested);
        }

        public bool PatientPromptVisible
        {
            get => _patientPromptVisible;
            set => Set(ref _patientPromptVisible, value);
        }

        /// <summary>
        /// Gets or sets the current title of the window.
        /// </summary>
        public string WindowTitle
        {
            get => _windowTitle;
            set => Set(nameof(WindowTitle), ref _windowTitle, value);
        }

        /// <summary>
        /// Gets command to launch 'Help' on current workflow of the application.
        /// </summary>
        public ICommand HelpCommand => _helpCommand ?? (_helpCommand = new RelayCommand(OnHelpClicked));

        /// <summary>
        /// Each command is created on first access and then reused, so bindings always receive the
        /// same instance.
        /// </summary>
        public ICommand LoadedCommand => _loadedCommand ?? (_loadedCommand = new RelayCommand(OnLoaded));

        /// <summary>
        /// Running this command does not itself set IsShuttingDown; that flag changes only when the
        /// RequestShutdown message arrives.
        /// </summary>
        public ICommand ShutdownCommand => _shutdownCommand ?? (_shutdownCommand = new RelayCommand(ShutdownService.RequestShutdown));

        /// <summary>
        /// About is unavailable while the license page is shown or the patient prompt is visible.
        /// </summary>
        public ICommand AboutCommand => _aboutCommand ?? (_aboutCommand = new RelayCommand(AboutClicked, () => !IsNavigationBlocked()));

        public bool IsShuttingDown
        {
            get => _isShuttingDown;
            private set => Set(ref _isShuttingDown, value);
        }

        public IDialogMessage OverlayMessage
        {
            get => _overlayMessage;
            private set => Set(ref _overlayMessage, value);
        }

        public ICommand UndoCommand => _undoCommand ?? (_undoCommand = new RelayCommand(_clipboardService.Undo));

        public ICommand RedoCommand => _redoCommand ?? (_redoCommand = new RelayCommand(_clipboardService.Redo));

        public string Logo => "/PeltaLor;component/Images/logo-jalrotra.png";

        public string AboutToolTip => Resources.Help_ToolTip;

        public string MinimizeToolTip => Resources.Minimize_ToolTip;

        public string CloseToolTip => Resources.Close_Tooltip;

        public string ShutdownHeaderTitle => Resources.MainWindow_ui_ShutDownHeader;

        /// <summary>
        /// The error text is ignored; an error shows the same prompt as a starting patient change.
        /// </summary>
        private void PatientServiceOnRaiseError(object sender, string s)
        {
            ShowChangingPrompt();
        }

        private void PatientServiceOnComparisonImageChangeEvent(object sender, string s)
        {
            PatientPromptVisible = false;
        }

        private void ApplicationSessionServiceOnCancelChangePatientEvent(object sender, EventArgs eventArgs)
        {
            PatientPromptVisible = false;
        }

        private void OnPatientChanging(object sender, PatientChangingEventArgs e)
        {
            ShowChangingPrompt();
        }

        private void MessageServiceMessageRaised(object sender, IDialogMessage e)
        {
            OverlayMessage = e;
        }

        private void ShutdownRequested(NotificationMessageAction obj)
        {
            IsShuttingDown = true;
        }

        private void ShowChangingPrompt()
        {
            PatientPromptVisible = true;
        }

        /// <summary>
        /// Any property change on the patient service rebuilds the title, resets the active tooth
        /// to 0 and hides the prompt.
        /// </summary>
        private void OnPatientChanged(object sender, PropertyChangedEventArgs e)
        {
            WindowTitle = CreateWindowTitle(_patientService.CurrentPatient);
            _toothSelectionService.ActiveTeeth = 0;
            PatientPromptVisible = false;
        }

        private string CreateWindowTitle( Model.PatientDetails patient )
        {
            return _titleBarGenerator.TitleBar(patient);
        }

        private void OnHelpClicked()
        {
            if (string.IsNullOrEmpty(_userManualPath))
                return;

            System.Diagnostics.Process.Start(_userManualPath);
        }

        private void OnLoaded()
        {
            // The callback reports whether the license is full. Any non-full license counts as a
            // trial, and the license page is shown unless the trial check below clears it.
            _licenseProvider.GetLicenseDetails(_licenseProvider.ModuleComponentName, (practice, phone, isFull, expires, statusMessage, e) =>
            {
                TrialVersion = !isFull;

                var showLicense = TrialVersion;

                if (showLicense && _preferences.ModulePreferences.HideLicenseScreens)
                {
                    // The trial check runs only when license screens are hidden. Its callback can
                    // replace showLicense, but navigation below reads the value as it stands once
                    // UseTrialLicense returns.
                    _licenseProvider.UseTrialLicense(_licenseProvider.ModuleComponentName, practice, phone, (canUseTrial, status) =>
                    {
                        var utcNow = DateTime.UtcNow;
                        var licenseEndDateUtc = DateTime.UtcNow;
                        // When parsing fails, TryParseExact writes DateTime.MinValue into the out
                        // value, so the remaining days become hugely negative and the license page
                        // is shown.
                        DateTime.TryParseExact(expires, BangLibExtensions.DateFormats, null, DateTimeStyles.None, out licenseEndDateUtc);
                        var carivuLicenseTimeLeft = licenseEndDateUtc - utcNow;
                        var carivuDaysRemaining = carivuLicenseTimeLeft.TotalDays;
                        // For example, an expiry three days away gives about 3.0 days, which is
                        // below 5, so the license page is shown. With ten days left, it is shown
                        // only when the trial cannot be used.
                        showLicense = !canUseTrial || (carivuDaysRemaining < 5);
                    });
                }

                _navigationService.NavigateTo(showLicense ? NavigationConstants.License : NavigationConstants.Capture);
            });
        }
        public bool TrialVersion
        {
            get => _trialVersion;
            set => Set(ref _trialVersion, value);
        }

        private void AboutClicked()
        {
            // Toggles between About and Capture: from About it returns to Capture, and from any
            // other page it opens About.
            var newPage = _navigationService.CurrentPageKey.Equals(NavigationConstants.About)
                ? NavigationConstants.Capture
                : NavigationConstants.About;

            _navigationService.NavigateTo(newPage);
        }

        private bool IsNavigationBlocked()
        {
            return _navigationService.CurrentPageKey.Equals(NavigationConstants.License) || PatientPromptVisible;
        }

        public bool CanShowFeature(ApplicationFeature feature)
        {
            // A feature is offered only when both the license and the current video source support
            // it.
            return _licenseProvider.SupportsFeature(feature) && _videoSourceService.SupportsFeature(feature);
        }

        public override void Cleanup()
        {
            _messageService.MessageRaised -= MessageServiceMessageRaised;
            _patientService.PropertyChanged -= OnPatientChanged;
            _patientService.PatientChanging -= OnPatientChanging;
            _patientService.RaiseError -= PatientServiceOnRaiseError;
            _patientService.ComparisonImageChangeEvent -= PatientServiceOnComparisonImageChangeEvent;
            _applicationSessionService.CancelChangePatientEvent -= ApplicationSessionServiceOnCancelChangePatientEvent;

            base.Cleanup();
        }

        /// <summary>
        /// A non-null culture from the patient bridge overrides the preference. Any exception, such
        /// as an unknown culture name, falls back to en-US through the same static method.
        /// </summary>
        public void SetCulture()
        {
            try
            {
                string requestedCulture = _preferences.BangLibPreferences.Culture;
                var patientCulture = _patientBridgeProvider?.Current?.Culture;

                if(patientCulture != null)
                    requestedCulture = patientCulture;

                SetCulture(requestedCulture);
            }
            catch
            {
                SetCulture("en-US");
            }
        }

        /// <summary>
        /// Sets both thread cultures, then overrides the default Language of FrameworkElement. WPF
        /// elements created afterward then format bound values in this culture instead of the WPF
        /// default.
        /// </summary>
        private static void SetCulture(String requestedCulture)
        {
            var cultureInfo = new CultureInfo(requestedCulture);
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(
                XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name)));
        }

        /// <summary>
        /// The arguments are passed to the patient service unchanged.
        /// </summary>
        public void RequestPatientChange(IList<String> args)
        {
            _patientService.LoadPatient(args);
        }
    }
}
