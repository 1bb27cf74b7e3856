/*
 * Event data carrying a component name and an action to run once that component is licensed, both
 * fixed at construction.
 */
using System;

namespace CariVu.Services
{
    public class DeviceLicenseEnforcementEventArgs
    {
        public DeviceLicenseEnforcementEventArgs(string componentName, Action onLicensed)
        {
            ComponentName = componentName;
            OnLicensed = onLicensed;
        }

        public string ComponentName { get; private set; }

        public Action OnLicensed { get; private set; }
    }
}
