/*
 * Licensing provider with the fixed module component name "JalroTra". It uses the same localized
 * not-registered and trial-expired texts as the CariVu provider.
 */
using CariVu.BangLib;

namespace CariVu.Services
{
    internal class JalroTraBangLibLicenseProvider : BangLibLicenseProvider
    {
        public JalroTraBangLibLicenseProvider(IBangLibProvider bangLibProvider, IApplicationFeatureAcl featureAcl) : base(bangLibProvider, featureAcl)
        {
        }

        public override string ModuleComponentName => "JalroTra";
        protected override string SoftwareNotRegistered => Properties.Resources.Licensing_status_SoftwareNotRegistered;

        protected override string TrialExpired => Properties.Resources.Licensing_status_TrialExpired;
    }
}
