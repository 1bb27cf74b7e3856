using System.Linq;

namespace CariVu.Services
{
	/// <summary>
	/// Checks what features are available in the application. This is used when we're planning feature parity between two modalities.
	/// </summary>
	public class ApplicationFeatureAcl : IApplicationFeatureAcl
	{
		/// <summary>
		/// Lists the features turned off; anything not listed is supported, so an empty list allows
		/// everything.
		/// </summary>
		private readonly ApplicationFeature[] _exclusions;

		public ApplicationFeatureAcl()
		{
			_exclusions = new ApplicationFeature[0];
		}

		/// <summary>
		/// A null array is stored as given and makes SupportsFeature throw.
		/// </summary>
		public ApplicationFeatureAcl(params ApplicationFeature[] exclusions)
		{
			_exclusions = exclusions;
		}

		public bool SupportsFeature(ApplicationFeature applicationFeature)
		{
			return !_exclusions.Contains(applicationFeature);
		}
	}
}
