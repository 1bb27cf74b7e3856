/*
 * Adapts the base BangLib licensing. It chooses the module component name once, at construction,
 * from the current patient's preferred modality: "DEXImage" for Photo and "CariVu" otherwise. Its
 * status texts come from localized resources.
 */
using CariVu.BangLib;

namespace CariVu.Services
{
    internal class CariVuBangLibLicenseProvider : BangLibLicenseProvider
    {
        public CariVuBangLibLicenseProvider(IBangLibProvider bangLibProvider, IApplicationFeatureAcl featureAcl, IPatientBridgeProvider patientBridgeProvider) : base(bangLibProvider, featureAcl)
        {
            // Read only here, so a later change of modality does not change the name.
            ModuleComponentName = patientBridgeProvider.Current.PreferredModality == Model.AcquisitionModality.Photo ? "DEXImage" : "CariVu";
        }

        public override string ModuleComponentName { get; }
        protected override string SoftwareNotRegistered => Properties.Resources.Licensing_status_SoftwareNotRegistered;

        protected override string TrialExpired => Properties.Resources.Licensing_status_TrialExpired;
    }
}
