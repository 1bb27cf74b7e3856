/*
 * Binds Design implementations of the licensing, patient, preferences, series, dialog and video
 * services in a Ninject kernel. It pairs them with ModulePreferences and BangLibProvider, the same
 * types BangLibModule binds for those interfaces.
 */
using Ninject.Modules;
using CariVu.Services;
using CariVu.Design;
using CariVu.Model;
using Dental.Acquisition.Camera;

namespace CariVu.Modules
{
	/// <summary>
	/// Composition container to support design time data that feeds the application.
	/// </summary>
	internal class StaticDataModule : NinjectModule
	{
		public override void Load()
		{
			Bind<ILicenseProvider>().To<DesignLicenseProvider>().InSingletonScope();
			Bind<IPatientProvider>().To<DesignPatientProvider>().InSingletonScope();
			// No scope is set, so each request creates a new DesignMediaStorageService, while
			// every other binding in this module is shared per kernel.
			Bind<IMediaStorageService>().To<DesignMediaStorageService>();
			Bind<IPreferencesService>().To<DesignPreferencesService>().InSingletonScope();
			Bind<IModulePreferences>().To<ModulePreferences>().InSingletonScope();
			Bind<IPatientBridgeProvider>().To<DesignPatientBridgeProvider>().InSingletonScope();
			Bind<IBangLibProvider>().To<BangLibProvider>().InSingletonScope();
			Bind<ISeriesProvider>().To<DesignSeriesProvider>().InSingletonScope();
			Bind<IDialogMessageService>().To<DesignDialogMessageService>().InSingletonScope();
			Bind<IVideoSourceService>().To<DesignVideoSourceService>().InSingletonScope();
			Bind<IVideoSource>().To<DesignVideoSource>().InSingletonScope();
		}
	}
}
