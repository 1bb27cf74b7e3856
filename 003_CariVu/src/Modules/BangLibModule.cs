/*
 * Registers the BangLib-backed patient, media storage, cache, practice, series, preferences,
 * licensing, dialog and video source services in a Ninject kernel, each in singleton scope. Every
 * consumer of one of these interfaces therefore receives the same object and shares its state for
 * the kernel's lifetime.
 */
using CariVu.Logging;
using CariVu.Model;
using CariVu.Services;
using CariVu.Utilities;
using Dental.Acquisition;
using Dental.Acquisition.Camera;
using Dental.Acquisition.Camera.CariVu;
using Ninject.Activation;
using Ninject.Modules;

namespace CariVu.Modules
{
	/// <summary>
	/// Composition container to support dynamic BaseLib data that feeds the application.
	/// </summary>
	internal class BangLibModule : NinjectModule
	{
		public override void Load()
		{
			Bind<IBangLibProvider>().To<BangLibProvider>().InSingletonScope();
			Bind<IPatientProvider>().To<BangLibPatientProvider>().InSingletonScope();
			Bind<IMediaStorageService>().To<BangLibMediaStorageService>().InSingletonScope();
			Bind<IPreferencesService>().To<IniPreferencesService>().InSingletonScope();
			Bind<IModulePreferences>().To<ModulePreferences>().InSingletonScope();
			Bind<IPatientBridgeProvider>().To<PatientBridgeProvider>().InSingletonScope();
			Bind<ICacheProvider>().To<BangLibCacheProvider>().InSingletonScope();
			Bind<IPracticeProvider>().To<BangLibPracticeProvider>().InSingletonScope();
			Bind<ISeriesProvider>().To<SeriesProvider>().InSingletonScope();
			Bind<IDialogMessageService>().To<DialogMessageService>().InSingletonScope();
			Bind<IVideoSourceService>().To<VideoSourceService>().InSingletonScope();
			// The factory lambda runs once because of the singleton scope. The five features are
			// passed as exclusions, so SupportsFeature returns false for each of them and true for
			// every other feature.
			Bind<IApplicationFeatureAcl>().ToMethod(i => new ApplicationFeatureAcl(ApplicationFeature.AlignmentAid, ApplicationFeature.ClearVu, ApplicationFeature.ComparisonMode, ApplicationFeature.ImageFiltering, ApplicationFeature.VideoAcquisition)).InSingletonScope();
			Bind<ILicenseProvider>().To<JalroTraBangLibLicenseProvider>().InSingletonScope();
		}
	}
}
