using System;

namespace CariVu.Services
{
    /// <summary>
    /// The navigation parameter of the device licence page: the device's licence component and
    /// what to run once it is licensed.
    /// </summary>
    public class DeviceLicenseAction : DeviceLicenseEnforcementEventArgs
    {
        public DeviceLicenseAction(string componentName, Action onLicensed) : base(componentName, onLicensed)
        {
        }
    }
}
