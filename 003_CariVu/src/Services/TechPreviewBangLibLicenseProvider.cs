/*
 * Licence provider for tech-preview builds. It takes its module component name from the current
 * patient's preferred modality and supplies tech-preview status texts to BangLibLicenseProvider.
 */
using CariVu.Model;
using CariVu.Properties;

namespace CariVu.Services
{
	internal class TechPreviewBangLibLicenseProvider : BangLibLicenseProvider
	{
		public TechPreviewBangLibLicenseProvider(IBangLibProvider bangLibProvider, IApplicationFeatureAcl featureAcl, IPatientBridgeProvider patientBridgeProvider) : base(bangLibProvider, featureAcl)
		{
			// Chosen once at construction, so a later change of modality does not change it.
			ModuleComponentName = patientBridgeProvider.Current.PreferredModality == AcquisitionModality.Photo
				? "BriteTiaTP"
				: "CariVuTP";
		}

		public override string ModuleComponentName { get; }

		protected override string SoftwareNotRegistered => Resources.LicensingTechPreview_status_SoftwareNotRegistered;

		protected override string TrialExpired => Resources.LicensingTechPreview_status_TrialExpired;
	}
}
