/*
 * Builds one shared navigation service for the frame named ContentFrame and lets a caller add one
 * licensing page variant to it before handing it out.
 */
using CariVu.Services;
using CariVu.View;

namespace CariVu.Modules
{
	public static class NavigationRegistration
	{
		/// <summary>
		/// The runtime runs this once, before the first use of any static member, so the six common
		/// pages are registered before any of the methods below read GlobalNavigation.
		/// </summary>
		static NavigationRegistration()
		{
			var navigator = new NavigationService("ContentFrame");
			navigator.AddPage<CapturePage>();
			navigator.AddPage<AboutPage>();
			navigator.AddPage<ServerNotFoundPage>();
			navigator.AddPage<LesionExamplesPage>();
			navigator.AddPage<SeriesSelectionPage>();
			navigator.AddPage<ToothAssignmentPage>();

			GlobalNavigation = navigator;
		}

		public static INavigationService ReleaseNavigation()
		{
			// If the cast fails, navigator is null, no page is added and null is returned.
			// Otherwise each call adds to the one shared instance under the License key, and the
			// two methods below do the same.
			var navigator = GlobalNavigation as IMutableNavigationService;
			navigator?.AddPage<LicensingPage>(NavigationConstants.License);

			return navigator as INavigationService;
		}

		public static INavigationService NorreDexNavigation()
		{
			var navigator = GlobalNavigation as IMutableNavigationService;
			navigator?.AddPage<LicensingPageNorreDex>(NavigationConstants.License, null, "");

			return navigator as INavigationService;
		}

		public static INavigationService TechPreviewNavigation()
		{
			var navigator = GlobalNavigation as IMutableNavigationService;
			navigator?.AddPage<LicensingPageTechPreview>(NavigationConstants.License, null, "");

			return navigator as INavigationService;
		}

		private static readonly INavigationService GlobalNavigation;
	}
}
