/*
 * Binds the Design implementations of the licensing, patient, video, preferences, navigation,
 * dialog, storage, tooth selection and session services in a Ninject kernel. It also binds
 * UndoRedoService and SeriesNavigator, which GlobalServicesModules binds as well. Most bindings
 * are singletons, so those objects keep their state for the kernel's lifetime.
 */
using Ninject.Modules;
using CariVu.Services;
using CariVu.Design;
using Dental.Acquisition.Camera;

namespace CariVu.Modules
{
	/// <summary>
	/// Composition container to support design time data that feeds the application.
	/// </summary>
	internal class DesignTimeModules : NinjectModule
	{
		public override void Load()
		{
			Bind<ILicenseProvider>().To<DesignLicenseProvider>().InSingletonScope();
			Bind<IPatientProvider>().To<DesignPatientProvider>().InSingletonScope();
			Bind<IVideoSource>().To<DesignVideoSource>().InSingletonScope();
			Bind<IPreferencesService>().To<DesignPreferencesService>().InSingletonScope();
			Bind<IPatientBridgeProvider>().To<DesignPatientBridgeProvider>().InSingletonScope();
			// No scope is set, which in Ninject means transient. Every request for
			// INavigationService builds a new DesignNavigationService, unlike the singletons
			// around it, and the IMediaStorageService binding below behaves the same way.
			Bind<INavigationService>().To<DesignNavigationService>();
			Bind<ISeriesProvider>().To<DesignSeriesProvider>().InSingletonScope();
			Bind<IPedalService>().To<DesignPedalService>().InSingletonScope();
			Bind<IDialogMessageService>().To<DesignDialogMessageService>().InSingletonScope();
			Bind<IMediaStorageService>().To<DesignMediaStorageService>();
			Bind<IClipboardService>().To<UndoRedoService>().InSingletonScope();
			Bind<IStoragePathProvider>().To<DesignStoragePathProvider>().InSingletonScope();
			Bind<ITitleBarGenerator>().To<DesignTitleBarGenerator>().InSingletonScope();
			Bind<IVideoSourceService>().To<DesignVideoSourceService>().InSingletonScope();
			Bind<ISeriesNavigator>().To<SeriesNavigator>().InSingletonScope();
			Bind<IToothSelectionService>().To<DesignToothSelectionService>().InSingletonScope();
			Bind<IPatientService>().To<DesignPatientService>().InSingletonScope();
			Bind<IApplicationSessionService>().To<DesignApplicationSessionService>().InSingletonScope();
		}
	}
}
