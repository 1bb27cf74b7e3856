/*
 * Gives XAML and code one place to obtain view models and a few services, all resolved from a
 * single static Ninject kernel. The static constructor builds the kernel once. Design mode loads
 * design-time bindings. At run time the command-line arguments decide whether patient data comes
 * from a static data module or a BangLib module. Each property calls Kernel.Get on every access,
 * so whether callers share an instance depends on how the modules scope that binding. Cleanup
 * disposes the patient service and then the kernel itself.
 */
using System;
using CariVu.Modules;
using CariVu.Model;
using CariVu.Services;
using GalaSoft.MvvmLight;
using Ninject;
using Ninject.Modules;

namespace CariVu.ViewModel
{
    /// <summary>
    ///     This class contains static references to all the view model classes in the
    ///     application.
    /// </summary>
    public class ViewModelLocator
    {
        private static readonly IKernel Kernel;

        static ViewModelLocator()
        {
            if (ViewModelBase.IsInDesignModeStatic)
            {
                Kernel = new StandardKernel(new ViewModelModules(), new DesignTimeModules());
            }
            else
            {
                var patientBridge = PatientBridgeParser.ParsePatientBridge(Environment.GetCommandLineArgs());
                // PatientBridgeParser receives the full argument list, which begins with the
                // executable path. With no patient id the static data module is loaded, otherwise
                // BangLibModule. The cast gives both branches of the conditional the common type
                // INinjectModule.
                Kernel = new StandardKernel(new ViewModelModules(), new GlobalServicesModules(), patientBridge.PatientId == null ? new StaticDataModule() : (INinjectModule)new BangLibModule());
            }
        }

        /// <summary>
        /// Main, ToothMap and NavigationService are static so code can reach them directly. The
        /// rest are instance properties, reached through a locator instance such as one declared in
        /// XAML resources.
        /// </summary>
        public static MainViewModel Main => Kernel.Get<MainViewModel>();

        public ComparisonImageViewModel ComparisonImage => Kernel.Get<ComparisonImageViewModel>();

        public FilterViewModel Filter => Kernel.Get<FilterViewModel>();

        public HistoricalFilmStripViewModel ToothHistory => Kernel.Get<HistoricalFilmStripViewModel>();

        public static ToothMapViewModel ToothMap => Kernel.Get<ToothMapViewModel>();

        public VideoFeedViewModel Video => Kernel.Get<VideoFeedViewModel>();

        public AcquisitionFilmStripViewModel CaptureImage => Kernel.Get<AcquisitionFilmStripViewModel>();

        public DirectShowPlayerViewModel DirectShowPlayer => Kernel.Get<DirectShowPlayerViewModel>();

        public CaptureViewModel CaptureView => Kernel.Get<CaptureViewModel>();

        public PreferencesViewModel Preferences => Kernel.Get<PreferencesViewModel>();

        public LicenseViewModel Licensing => Kernel.Get<LicenseViewModel>();

        public LicenseDeviceViewModel LicensingDevice => Kernel.Get<LicenseDeviceViewModel>();

        public DeviceLocatorViewModel DeviceLocator => Kernel.Get<DeviceLocatorViewModel>();

        public AboutViewModel About => Kernel.Get<AboutViewModel>();

        public PatientListenerViewModel PatientListener => Kernel.Get<PatientListenerViewModel>();

        public AcquireGuideViewModel AcquireGuide => Kernel.Get<AcquireGuideViewModel>();

        public NoticesViewModel Notices => Kernel.Get<NoticesViewModel>();

        public ApplicationInformationViewModel AppInfo => Kernel.Get<ApplicationInformationViewModel>();

        public ApplicationHelpViewModel AppHelp => Kernel.Get<ApplicationHelpViewModel>();

        public LesionPageViewModel LesionExamples => Kernel.Get<LesionPageViewModel>();

        public VideoAcqViewModel VideoAcq => Kernel.Get<VideoAcqViewModel>();

        public AcquireSettingViewModel AcquireSetting => Kernel.Get<AcquireSettingViewModel>();

        public CompareToolbarViewModel CompareToolbar => Kernel.Get<CompareToolbarViewModel>();

        public AcquisitionControlViewModel AcquisitionControl => Kernel.Get<AcquisitionControlViewModel>();

        public VideoControlViewModel VideoControl => Kernel.Get<VideoControlViewModel>();

        public MediaViewerViewModel MediaViewerViewModel => Kernel.Get<MediaViewerViewModel>();

        public SeriesSelectionViewModel SeriesSelection => Kernel.Get<SeriesSelectionViewModel>();

        public static INavigationService NavigationService => Kernel.Get<INavigationService>();

        public ToothAssignmentPageViewModel ToothAssignment => Kernel.Get<ToothAssignmentPageViewModel>();

        public VideoPresenterViewModel VideoPresenter => Kernel.Get<VideoPresenterViewModel>();

        public static void Cleanup()
        {
            // The patient service is resolved from the kernel, so it has to be disposed before the
            // kernel itself.
            Kernel.Get<IPatientService>().Dispose();
            Kernel.Dispose();
        }
    }
}
