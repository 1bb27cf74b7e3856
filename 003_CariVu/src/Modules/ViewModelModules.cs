/*
 * Registers 27 view model classes as their own concrete types in a Ninject kernel, each in
 * singleton scope. A view model is built on first request, with its constructor dependencies
 * resolved from the other modules' bindings. Every view or view model that asks for it afterwards
 * receives that same instance.
 */
using Ninject.Modules;
using CariVu.ViewModel;

namespace CariVu.Modules
{
	/// <summary>
	/// Composition container containing all application view models.
	/// </summary>
	internal class ViewModelModules : NinjectModule
	{
		public override void Load()
		{
		    // Singleton scope means any state a view model holds lasts for the kernel's lifetime,
		    // across page navigation, and is shared by all its consumers. Any transient dependency
		    // a view model takes in its constructor is likewise created only once for it.
		    Bind<AboutViewModel>().ToSelf().InSingletonScope();
		    Bind<ApplicationInformationViewModel>().ToSelf().InSingletonScope();
		    Bind<ApplicationHelpViewModel>().ToSelf().InSingletonScope();
	        Bind<AcquireGuideViewModel>().ToSelf().InSingletonScope();
	        Bind<AcquisitionFilmStripViewModel>().ToSelf().InSingletonScope();
	        Bind<DirectShowPlayerViewModel>().ToSelf().InSingletonScope();
	        Bind<VideoPresenterViewModel>().ToSelf().InSingletonScope();
	        Bind<CaptureViewModel>().ToSelf().InSingletonScope();
	        Bind<ComparisonImageViewModel>().ToSelf().InSingletonScope();
	        Bind<DeviceLocatorViewModel>().ToSelf().InSingletonScope();
	        Bind<LicenseViewModel>().ToSelf().InSingletonScope();
	        Bind<LicenseDeviceViewModel>().ToSelf().InSingletonScope();
	        Bind<LesionPageViewModel>().ToSelf().InSingletonScope();
	        Bind<MainViewModel>().ToSelf().InSingletonScope();
	        Bind<PatientListenerViewModel>().ToSelf().InSingletonScope();
	        Bind<PreferencesViewModel>().ToSelf().InSingletonScope();
	        Bind<ToothMapViewModel>().ToSelf().InSingletonScope();
	        Bind<HistoricalFilmStripViewModel>().ToSelf().InSingletonScope();
	        Bind<VideoFeedViewModel>().ToSelf().InSingletonScope();
	        Bind<FilterViewModel>().ToSelf().InSingletonScope();
	        Bind<VideoAcqViewModel>().ToSelf().InSingletonScope();
	        Bind<AcquireSettingViewModel>().ToSelf().InSingletonScope();
	        Bind<VideoControlViewModel>().ToSelf().InSingletonScope();
	        Bind<AcquisitionControlViewModel>().ToSelf().InSingletonScope();
	        Bind<MediaViewerViewModel>().ToSelf().InSingletonScope();
			Bind<ToothAssignmentPageViewModel>().ToSelf().InSingletonScope();
			Bind<SeriesSelectionViewModel>().ToSelf().InSingletonScope();
		}
	}
}
