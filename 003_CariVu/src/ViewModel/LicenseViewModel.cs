/*
 * Shows and updates the licence for one module component, chosen by the navigation parameter or
 * else by the licence provider. The constructor wires four commands, subscribes to preference
 * changes and loads the licence details, and the provider's callbacks fill the bound properties.
 * Register and Trial send the practice details to the provider, and they move to the Capture view
 * only when the provider accepts. Any change to module preferences is saved at once until Cleanup
 * removes that handler.
 */
using CariVu.BangLib;
using CariVu.Model;
using CariVu.Modules;
using CariVu.Services;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CariVu.Properties;

namespace CariVu.ViewModel
{
    public class LicenseViewModel : CariVuViewModelBase
    {
        private readonly ILicenseProvider _licenseProvider;
        private readonly INavigationService _navigationService;
        private string _licenseCode;
        private string _licenseComponent;
        private string _licenseExpiration;
        private string _licenseExpirationNew;
        private string _licenseStatusMessage;
        private string _practiceName;
        private string _practicePhone;

        private readonly IPreferencesService _preferencesService;
        public IModulePreferences ModulePreferences => _preferencesService.ModulePreferences;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseViewModel"/> class.
        /// </summary>
        public LicenseViewModel(ILicenseProvider licenseProvider, INavigationService navigationService, IPreferencesService preferencesService)
        {
            _licenseProvider = licenseProvider;
            _navigationService = navigationService;
            // The command handlers only read fields when they run, so creating the commands before
            // the preferences service is assigned does no harm.
            RegisterLicenseCode = new RelayCommand(Register);
            UseTrialLicense = new RelayCommand(Trial);
            PrintLicenseAgreement = new RelayCommand(PrintLicense);
            PrintLicenseForm = new RelayCommand(PrintForm);
            _preferencesService = preferencesService;

            // This needs _preferencesService, so it must stay after the assignment on the line
            // above.
            _preferencesService.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;
            // This runs last because its callback reads ComponentName, which needs both
            // _navigationService and _licenseProvider to be set.
            LoadLicenseInformation();
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Every preference property change is saved at once, so a binding that sets several
            // preferences saves once for each property.
            _preferencesService.CommitChanges();
        }

        /// <summary>
        /// Gets the register license code.
        /// </summary>
        public RelayCommand RegisterLicenseCode { get; private set; }

        /// <summary>
        /// Gets the use trial license.
        /// </summary>
        public RelayCommand UseTrialLicense { get; private set; }

        /// <summary>
        /// Gets the print license agreement.
        /// </summary>
        public RelayCommand PrintLicenseAgreement { get; private set; }

        /// <summary>
        /// Gets the print license form.
        /// </summary>
        public RelayCommand PrintLicenseForm { get; private set; }

        /// <summary>
        /// Gets or sets the license status message.
        /// </summary>
        /// <value>The license status message.</value>
        public string LicenseStatusMessage
        {
            get { return _licenseStatusMessage; }
            set { Set(ref _licenseStatusMessage, value); }
        }

        /// <summary>
        /// Gets or sets the license expiration.
        /// </summary>
        /// <value>The license expiration.</value>
        public string LicenseExpiration
        {
            get { return _licenseExpiration; }
            set { Set(ref _licenseExpiration, value); }
        }

        /// <summary>
        /// Gets or sets the license code.
        /// </summary>
        /// <value>The license code.</value>
        public string LicenseCode
        {
            get { return _licenseCode; }
            set { Set(ref _licenseCode, value); }
        }

        /// <summary>
        /// Gets or sets the license component.
        /// </summary>
        /// <value>The license component.</value>
        public string LicenseComponent
        {
            get { return _licenseComponent; }
            set { Set(ref _licenseComponent, value); }
        }

        /// <summary>
        /// Holds the expiration the user enters for a new code; Register passes it to the provider
        /// together with LicenseCode.
        /// </summary>
        public string LicenseExpirationNew
        {
            get => _licenseExpirationNew;
            set => Set(ref _licenseExpirationNew, value);
        }

        /// <summary>
        /// Gets or sets the name of the practice.
        /// </summary>
        /// <value>The name of the practice.</value>
        public string PracticeName
        {
            get { return _practiceName; }
            set { Set(ref _practiceName, value); }
        }

        /// <summary>
        /// Gets or sets the practice phone.
        /// </summary>
        /// <value>The practice phone.</value>
        public string PracticePhone
        {
            get { return _practicePhone; }
            set { Set(ref _practicePhone, value); }
        }

        /// <summary>
        /// The navigation parameter wins when it is a string, and any other type falls through to
        /// the provider's module component. The null-conditional gives null when the provider
        /// itself is null.
        /// </summary>
        private string ComponentName => _navigationService.Parameter as string ?? _licenseProvider?.ModuleComponentName;

        private void LoadLicenseInformation()
        {
            // The callback fills the bound properties from the provider's answer; its other
            // arguments are not used here.
            _licenseProvider.GetLicenseDetails(ComponentName,
                (practice, phone, isFull, expires, statusMessage, e) =>
                {
                    PracticeName = practice;
                    PracticePhone = phone;
                    LicenseComponent = ComponentName;
                    // The expiration arrives as a string and is reformatted as a short date for
                    // display.
                    LicenseExpiration = expires.FormatDateStringAsShortDate();
                    LicenseStatusMessage = statusMessage;
                });
        }

        private void PrintForm()
        {
            // A print failure is shown only as the status message, with no dialog.
            _licenseProvider.PrintLicenseForm(ComponentName, e =>
            {
                LicenseStatusMessage = e.Message;
            });
        }

        private void PrintLicense()
        {
            _licenseProvider.PrintLicense(e =>
            {
                LicenseStatusMessage = e.Message;
            });
        }

        private void Trial()
        {
            // The status message is shown whether or not the trial is granted, and after a grant
            // it is set once navigation to Capture has started.
            _licenseProvider.UseTrialLicense(ComponentName, PracticeName, PracticePhone, (canUseTrial, statusMessage) =>
            {
                if (canUseTrial)
                {
                    _navigationService.NavigateTo(NavigationConstants.Capture);
                }
                LicenseStatusMessage = statusMessage;
            });
        }

        private void Register()
        {
            // The view moves to Capture only when the provider accepts the code; either way the
            // provider's message becomes the status text.
            _licenseProvider.RegisterLicenseCode(ComponentName, PracticeName, PracticePhone, LicenseExpirationNew, LicenseCode, (licenseCodeAccepted, statusMessage) =>
            {
                if (licenseCodeAccepted)
                {
                    _navigationService.NavigateTo(NavigationConstants.Capture);
                }
                LicenseStatusMessage = statusMessage;
            });
        }

        public override void Cleanup()
        {
            // This undoes the constructor's subscription so the preferences object stops holding a
            // reference to this view model.
            _preferencesService.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
            base.Cleanup();
        }
    }
}
