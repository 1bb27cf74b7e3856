/*
 * Holds the display state of the comparison image: the image taken from the session's
 * ComparisonImage, mirror and flip toggles, an info toggle, and ClearVu flags copied from
 * preferences. Handlers attached in the constructor to the session, patient and module preference
 * notifications keep this state current. A patient notification clears the image and reloads both
 * ClearVu flags. Cleanup removes the three subscriptions.
 */
using System.ComponentModel;
using System.Windows.Input;
using CariVu.Model.Media;
using CariVu.Services;
using GalaSoft.MvvmLight.Command;

namespace CariVu.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.mvvmlight.net
    /// </para>
    /// </summary>
    public class ComparisonImageViewModel : CariVuViewModelBase
    {
        readonly IApplicationSessionService _applicationSessionService;
        readonly IPatientService _patientService;
        readonly IPreferencesService _preferences;
        /// <summary>
        /// Toggled by FlipYCommand and never reset when the image or the patient changes.
        /// </summary>
        bool _applyHorizontalFlip;
        /// <summary>
        /// Toggled by FlipXCommand and, like the flip flag, kept across image changes.
        /// </summary>
        bool _applyMirror;
        bool _canFlip;
        bool _clearVuClassic;
        bool _clearVuOn;
        IStillImage _currentImage;
        bool _displayingImage;
        ICommand _flipXCommand;
        ICommand _flipYCommand;
        /// <summary>
        /// Info starts shown, and ShowInfoCommand toggles it.
        /// </summary>
        bool _showInfo = true;

        /// <summary>
        /// Initializes a new instance of the ComparisonImageViewModel class.
        /// </summary>
        public ComparisonImageViewModel(IPreferencesService preferences, IPatientService patientService,
                                        IApplicationSessionService applicationSessionService)
        {
            // Read once here, so later changes to the FlippedView preference are not reflected.
            FlippedView = preferences.BangLibPreferences.FlippedView;

            _patientService = patientService;
            _patientService.PropertyChanged += OnPatientChanged;

            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;

            ShowInfoCommand = new RelayCommand(UpdateShowInfo);

            _preferences = preferences;
            _preferences.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;

            // Starting values. They are read again when UseClearVu changes and on every patient
            // notification.
            ClearVuOn = _preferences.ModulePreferences.UseClearVu;
            ClearVuClassic = _preferences.BangLibPreferences.UseClassicClearVuMode;
        }

        public bool CanFlip
        {
            get { return _canFlip; }
            set { Set(ref _canFlip, value); }
        }

        public bool FlippedView { get; }

        /// <summary>
        /// Whether to flip preview about vertical axis.
        /// </summary>
        public bool ApplyMirror
        {
            get { return _applyMirror; }
            set { Set(ref _applyMirror, value); }
        }

        /// <summary>
        /// Whether to flip preview about horizontal axis.
        /// </summary>
        public bool ApplyHorizontalFlip
        {
            get { return _applyHorizontalFlip; }
            set { Set(ref _applyHorizontalFlip, value); }
        }

        public IStillImage CurrentImage
        {
            get { return _currentImage; }
            set
            {
                Set(ref _currentImage, value);
                // Setting the image also derives DisplayingImage and CanFlip from it, so those two
                // are never set by callers.
                DisplayingImage = (value != null);
                // Flipping is allowed only for images that are not XRay. A null image gives false.
                CanFlip = (_currentImage != null) ? !(_currentImage.Type == SydaviaMediaType.XRay) : false;
            }
        }

        public bool DisplayingImage
        {
            get { return _displayingImage; }
            private set { Set(ref _displayingImage, value); }
        }

        public ICommand ShowInfoCommand { get; }

        public ICommand FlipXCommand
        {
            // Created lazily on first read. FlipXCommand toggles ApplyMirror, the vertical axis,
            // while FlipYCommand toggles ApplyHorizontalFlip.
            get { return _flipXCommand ?? (_flipXCommand = new RelayCommand(UpdateFlipX)); }
            set { Set(ref _flipXCommand, value); }
        }

        public ICommand FlipYCommand
        {
            get { return _flipYCommand ?? (_flipYCommand = new RelayCommand(UpdateFlipY)); }
            set { Set(ref _flipYCommand, value); }
        }

        public bool ShowInfo
        {
            get { return _showInfo; }
            private set { Set(ref _showInfo, value); }
        }

        public bool ClearVuOn
        {
            get { return _clearVuOn; }
            set { Set(ref _clearVuOn, value); }
        }

        public bool ClearVuClassic
        {
            get { return _clearVuClassic; }
            set { Set(ref _clearVuClassic, value); }
        }

        /// <summary>
        /// Update the displayed image when the comparison image changes.
        /// </summary>
        void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // update comparison image
            if (e.PropertyName.Equals("ComparisonImage"))
            {
                CurrentImage = _applicationSessionService.ComparisonImage;
            }
        }

        void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName.Equals("UseClearVu"))
            {
                ClearVuOn = _preferences.ModulePreferences.UseClearVu;
                // The classic mode flag is re-read along with UseClearVu, but only a UseClearVu
                // notification triggers it.
                ClearVuClassic = _preferences.BangLibPreferences.UseClassicClearVuMode;
            }
        }

        void UpdateFlipY()
        {
            ApplyHorizontalFlip = !ApplyHorizontalFlip;
        }

        void UpdateFlipX()
        {
            ApplyMirror = !ApplyMirror;
        }

        void UpdateShowInfo()
        {
            ShowInfo = !ShowInfo;
        }


        void OnPatientChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every patient property notification clears the image, whichever property changed.
            CurrentImage = null;
            ClearVuOn = _preferences.ModulePreferences.UseClearVu;
            ClearVuClassic = _preferences.BangLibPreferences.UseClassicClearVuMode;
        }

        #region Garbage collection support

        public override void Cleanup()
        {
            // Unsubscribes all three handlers so the services no longer hold this view model
            // through them.
            _preferences.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
            _patientService.PropertyChanged -= OnPatientChanged;
            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;

            base.Cleanup();
        }
        #endregion
    }
}
