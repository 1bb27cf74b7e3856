using System;
using System.Collections.Generic;
using System.Linq;

namespace Dental.Acquisition.Camera.CariVu
{
    /// <summary>
    /// Makes a CariVuVideoSource for a device whose name it serves, while its preferences leave it
    /// enabled. CleanUp terminates every source it made, which stops their capture and buttons.
    /// </summary>
    public class CariVuVideoSourceFactory : VideoSourceFactoryBase
    {
        private static readonly string[] ServedDeviceNames = { "CariVu", "DIAGNOcam" };
        private readonly List<Action> _terminateSources = new List<Action>();

        public CariVuVideoSourceFactory(IDevicePreferencesFactory devicePreferencesFactory)
            : base(devicePreferencesFactory.Get("CariVu"))
        {
        }

        public override int PriorityRanking => GetPriorityRanking(0);

        public override IVideoSource Create(string deviceName, string deviceAddress)
        {
            return GetEnabled(true) && ServedDeviceNames.Any(deviceName.Contains)
                ? CreateSource(deviceName, deviceAddress)
                : null;
        }

        private IVideoSource CreateSource(string deviceName, string deviceAddress)
        {
            var source = new CariVuVideoSource(deviceName, deviceAddress, Preferences);
            _terminateSources.Add(source.Terminate);
            return source;
        }

        public override void CleanUp()
        {
            foreach (var terminate in _terminateSources)
            {
                terminate();
            }

            _terminateSources.Clear();
        }
    }
}
