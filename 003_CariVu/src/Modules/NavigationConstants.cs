using CariVu.View;

namespace CariVu.Modules
{
	/// <summary>
	/// The keys used to navigate to a page using a navigation service. CariVu specific
	/// </summary>
	public static class NavigationConstants
	{
		public static readonly string Capture = typeof (CapturePage).Name;
	    /// <summary>
	    /// Every licensing variant is registered under this single key, so navigating to License
	    /// opens whichever licensing page the chosen factory added.
	    /// </summary>
	    public static readonly string License = nameof(LicensingPage);
        public static readonly string About = typeof(AboutPage).Name;
        public static readonly string LesionExamples = typeof(LesionExamplesPage).Name;
	    public static readonly string SeriesSelection = typeof(SeriesSelectionPage).Name;
		public static readonly string ToothAssignment = typeof(ToothAssignmentPage).Name;
	}
}
