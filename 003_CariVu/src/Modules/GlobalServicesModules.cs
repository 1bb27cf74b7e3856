/*
 * Registers the application-wide services in a Ninject kernel: navigation, title bar, device
 * discovery, image encoding, video recording, pedal input, storage paths, clipboard, cache
 * recovery, tooth selection, patient and session. Most are singletons shared across the kernel.
 * The logger, device provider, video recorder and device preferences factory give a new object per
 * request. Navigation comes from NavigationRegistration, so its page set is the class's static
 * setup plus the licensing page that the factory adds.
 */
using Ninject.Modules;
using CariVu.Services;
using CariVu.Model;
using Dental.Acquisition.Camera;
using CariVu.Utilities.VideoRecorder;
using Dental.Acquisition;
using Dental.Acquisition.Camera.CariVu;
using CariVu.Logging;
using Ninject.Activation;

namespace CariVu.Modules
{
	/// <summary>
	/// Composition container to support global data and application services.
	/// </summary>
	internal class GlobalServicesModules : NinjectModule
	{
		public override void Load()
		{
			// Selects the NorreDex licensing page; the factory mutates the shared navigator, so it
			// must stay a singleton and run only once.
			Bind<INavigationService>().ToMethod(_ => NavigationRegistration.NorreDexNavigation()).InSingletonScope();
			Bind<ITitleBarGenerator>().To<JalroTraTitleBarGenerator>().InSingletonScope();
			Bind<IToothMapNavigationProvider>().To<FullMouthNavigationProvider>().InSingletonScope();
			Bind<INoticeProvider>().To<NoticeProvider>().InSingletonScope();
			// With no scope, the factory runs on every request. GetType() here returns the runtime
			// type of this module, not the type of the class receiving the logger.
			Bind<IApplicationLogger>().ToMethod(_ => ApplicationLoggerFactory.GetLogger(GetType()));
			Bind<IDeviceProvider>().To<AttachedDeviceDirectShowProvider>();
			Bind<IImageEncoderService>().To<PngEncoderService>().InSingletonScope();
			// Transient scope means no two consumers ever hold the same VideoRecorder instance.
			Bind<IVideoRecorder>().To<VideoRecorder>().InTransientScope();
			Bind<IStoragePathProvider>().To<StoragePathProvider>().InSingletonScope();
			Bind<IPedalService>().To<LivePedalService>().InSingletonScope();
			Bind<IDevicePreferencesFactory>().To<DevicePreferencesFactory>().InTransientScope();
			Bind<IVideoSourceFactory>().To<CariVuVideoSourceFactory>().InSingletonScope();
			Bind<IVideoSourceAuthority>().To<VideoSourceAuthority>().InSingletonScope();
			Bind<IClipboardService>().To<UndoRedoService>().InSingletonScope();
		    Bind<ICacheRecoveryService>().To<CacheRecoveryService>().InSingletonScope();
		    Bind<ISeriesNavigator>().To<SeriesNavigator>().InSingletonScope();
		    Bind<IToothSelectionService>().To<ToothSelectionService>().InSingletonScope();
		    Bind<IPatientService>().To<PatientService>().InSingletonScope();
		    Bind<IApplicationSessionService>().To<ApplicationSessionService>().InSingletonScope();
		}
	}
}
