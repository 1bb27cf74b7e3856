/*
 * Lists the DirectShow video input devices present at the moment of the call, each as an
 * AttachedDevice built from its name and moniker string.
 */
using System.Collections.Generic;
using System.Linq;
using Accord.Video.DirectShow;
using Dental.Acquisition.Camera;

namespace Dental.Acquisition.Camera
{
    public class AttachedDeviceDirectShowProvider : IDeviceProvider
    {
        public IEnumerable<AttachedDevice> AllAttachedDevices()
        {
            return new FilterInfoCollection(FilterCategory.VideoInputDevice).OfType<FilterInfo>().Select(o => new AttachedDevice(o.Name, o.MonikerString)).ToArray();
        }
    }
}
