using CariVu.Properties;

namespace CariVu.Services
{
    /// <summary>
    /// A license provider for the NorreDex module. It supplies the component name to check and the
    /// texts for each license status.
    /// </summary>
    internal class NorreDexBangLibLicenseProvider : BangLibLicenseProvider
    {
        public NorreDexBangLibLicenseProvider(IBangLibProvider bangLibProvider, IApplicationFeatureAcl featureAcl)
            : base(bangLibProvider, featureAcl) { }

        public override string ModuleComponentName
        {
            get { return "CVNorreDex"; }
        }

        protected override string SoftwareNotRegistered
        {
            get { return Resources.Licensing_status_SoftwareNotRegistered; }
        }

        protected override string TrialExpired
        {
            get { return Resources.Licensing_status_TrialExpired; }
        }
    }
}
