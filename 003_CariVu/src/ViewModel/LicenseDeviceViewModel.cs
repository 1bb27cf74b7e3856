/*
 * Shows the license details of one device component and lets the user register a license code,
 * start a trial, or print the license agreement and license form. Navigation hands in a
 * DeviceLicenseAction, and setting it asks the license provider for the practice, phone,
 * expiration and status, which arrive through a callback into the bound properties. Register and
 * trial pass the values typed into the bound fields to the provider; when it accepts, the action's
 * OnLicensed callback runs, and the status message is updated either way. Any change to the module
 * preferences is committed at once until Cleanup unsubscribes.
 */
using CariVu.BangLib;
using CariVu.Model;
using CariVu.Services;
using GalaSoft.MvvmLight.Command;

namespace CariVu.ViewModel
{
    public class LicenseDeviceViewModel : CariVuViewModelBase
    {
        private readonly ILicenseProvider _licenseProvider;

        /// <summary>
        /// Set only through the DeviceLicense property, so every assignment also reloads the
        /// license details.
        /// </summary>
        private DeviceLicenseAction _deviceLicense;
        private string _licenseCode;
        private string _licenseComponent;
        private string _licenseExpiration;
        private string _licenseExpirationNew;
        private string _licenseStatusMessage;
        private string _practiceName;
        private string _practicePhone;
        private bool _hideUntilExpiration;
        private readonly IPreferencesService _preferencesService;
        /// <summary>
        /// Bindable preferences object; each of its property changes is committed by
        /// ModulePreferencesOnPropertyChanged.
        /// </summary>
        public IModulePreferences ModulePreferences => _preferencesService.ModulePreferences;

        public LicenseDeviceViewModel(ILicenseProvider licenseProvider, IPreferencesService preferencesService)
        {
            _licenseProvider = licenseProvider;
            _preferencesService = preferencesService;
            // The service holds this handler until Cleanup removes it, so Cleanup must run to
            // release the view model.
            _preferencesService.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;
            RegisterLicenseCode = new RelayCommand(Register);
            UseTrialLicense = new RelayCommand(Trial);
            PrintLicenseAgreement = new RelayCommand(PrintLicense);
            PrintLicenseForm = new RelayCommand(PrintForm);
        }

        public RelayCommand RegisterLicenseCode { get; private set; }
        public RelayCommand UseTrialLicense { get; private set; }
        public RelayCommand PrintLicenseAgreement { get; private set; }
        public RelayCommand PrintLicenseForm { get; private set; }

        public string LicenseStatusMessage
        {
            get => _licenseStatusMessage;
            set => Set(ref _licenseStatusMessage, value);
        }

        public string LicenseExpiration
        {
            get => _licenseExpiration;
            set => Set(ref _licenseExpiration, value);
        }

        public string LicenseCode
        {
            get => _licenseCode;
            set => Set(ref _licenseCode, value);
        }

        public string LicenseComponent
        {
            get => _licenseComponent;
            set => Set(ref _licenseComponent, value);
        }

        public string LicenseExpirationNew
        {
            get => _licenseExpirationNew;
            set => Set(ref _licenseExpirationNew, value);
        }

        public string PracticeName
        {
            get => _practiceName;
            set => Set(ref _practiceName, value);
        }

        public string PracticePhone
        {
            get => _practicePhone;
            set => Set(ref _practicePhone, value);
        }

        /// <summary>
        /// Assigning here always triggers LoadLicenseInformation, even when the value is null.
        /// </summary>
        private DeviceLicenseAction DeviceLicense
        {
            get => _deviceLicense;
            set
            {
                _deviceLicense = value;
                LoadLicenseInformation();
            }
        }

        public override void SetNavigationParameter(object parameter)
        {
            // A parameter that is not a DeviceLicenseAction becomes null, and the details are then
            // requested with a null component name.
            DeviceLicense = parameter as DeviceLicenseAction;
            base.SetNavigationParameter(parameter);
        }

        private void LoadLicenseInformation()
        {
            // The callback copies the provider's results into the bound properties, reading the
            // component name from DeviceLicense again when it runs; the expiration string is
            // reformatted as a short date.
            _licenseProvider.GetLicenseDetails(DeviceLicense?.ComponentName, (practice, phone, isFull, expires, statusMessage, e) =>
            {
                PracticeName = practice;
                PracticePhone = phone;
                LicenseComponent = DeviceLicense?.ComponentName;
                LicenseExpiration = expires.FormatDateStringAsShortDate();
                LicenseStatusMessage = statusMessage;
            });
        }

        private void PrintForm()
        {
            // Only a failure reported by the provider changes the screen, by showing its message
            // as the status.
            _licenseProvider.PrintLicenseForm(DeviceLicense?.ComponentName, e => { LicenseStatusMessage = e.Message; });
        }

        private void PrintLicense()
        {
            _licenseProvider.PrintLicense(e => { LicenseStatusMessage = e.Message; });
        }

        private void Trial()
        {
            // Uses the practice name and phone currently in the bound fields; a granted trial
            // fires OnLicensed before the status message is shown.
            _licenseProvider.UseTrialLicense(DeviceLicense?.ComponentName, PracticeName, PracticePhone, (canUseTrial, statusMessage) =>
            {
                if (canUseTrial)
                    OnLicensed();
                LicenseStatusMessage = statusMessage;
            });
        }

        private void Register()
        {
            // The new expiration and code are sent exactly as typed; the status message is set
            // whether or not the code is accepted.
            _licenseProvider.RegisterLicenseCode(DeviceLicense?.ComponentName, PracticeName, PracticePhone, LicenseExpirationNew, LicenseCode,
                (licenseCodeAccepted, statusMessage) =>
                {
                    if (licenseCodeAccepted)
                        OnLicensed();
                    LicenseStatusMessage = statusMessage;
                });
        }

        private void OnLicensed()
        {
            // Does nothing when no DeviceLicenseAction was passed in.
            DeviceLicense?.OnLicensed.Invoke();
        }

        public override void Cleanup()
        {
            _preferencesService.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
            base.Cleanup();
        }

        private void ModulePreferencesOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _preferencesService.CommitChanges();
        }
    }
}
