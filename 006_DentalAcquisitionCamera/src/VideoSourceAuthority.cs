/*
 * Keeps an observable list of video sources in step with the DirectShow video input devices that
 * are present. A full scan runs at construction and again whenever WMI reports a Plug and Play
 * entity of either of two device classes being created or deleted. Each scan diffs the live
 * devices against the registered ones under a lock, asks the factories in priority order for a
 * source for each new device, and tears down sources whose devices have gone. Scan changes to the
 * list are marshalled to the dispatcher of the constructing thread. Dispose stops both watchers
 * before it tears down the sources and cleans up the factories.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Windows.Threading;
using Accord.Video.DirectShow;

namespace Dental.Acquisition.Camera
{
    public class VideoSourceAuthority : IVideoSourceAuthority
    {
        /// <summary>
        /// A WMI event triggers a scan only when the entity's ClassGUID equals this constant or the
        /// next one.
        /// </summary>
        private static readonly Guid MultimediaClassGuid = new Guid("{4d36e96c-e325-11ce-bfc1-08002be10318}");

        private static readonly Guid ImagingDeviceClassGuid = new Guid("{6bdd1fc6-810f-11d0-bec7-08002be2092f}");

        /// <summary>
        /// Guards _registeredDevices, because scans can run from the constructor and from both WMI
        /// watcher threads.
        /// </summary>
        private readonly object _deviceListAccessLock = new object();
        /// <summary>
        /// Dispatcher of the constructing thread, so that scan changes to VideoSources happen on
        /// that thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Holds only wrappers whose Source a factory produced, so every entry's Source is
        /// non-null.
        /// </summary>
        private readonly List<DeviceWrapper> _registeredDevices;
        private readonly IEnumerable<IVideoSourceFactory> _videoSourceFactories;
        private ManagementEventWatcher _insertWatcher;
        private readonly IDevicePreferences _preferences;
        private ManagementEventWatcher _removeWatcher;

        public VideoSourceAuthority(IEnumerable<IVideoSourceFactory> videoSourceFactories, IDevicePreferencesFactory devicePreferences)
        {
            // A null factory list becomes empty, so every device then yields no source and none is
            // registered.
            _videoSourceFactories = videoSourceFactories ?? Enumerable.Empty<IVideoSourceFactory>();
            _preferences = devicePreferences.Get("VideoSourceAuthority");
            _registeredDevices = new List<DeviceWrapper>();

            _dispatcher = Dispatcher.CurrentDispatcher;
            VideoSources = new ObservableCollection<IVideoSource>();

            // The first scan runs synchronously, so VideoSources is filled when the constructor
            // returns; watcher setup runs on a task so the constructor does not wait on WMI.
            EvaluateAttachedDevices();

            System.Threading.Tasks.Task.Run(() =>
            {
                SetupRemoveWatcher();
                SetupInsertWatcher();
            });
        }

        public ObservableCollection<IVideoSource> VideoSources { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~VideoSourceAuthority()
        {
            Dispose(false);
        }

        private void SetupRemoveWatcher()
        {
            var scope = new ManagementScope("root\\CIMV2") {Options = {EnablePrivileges = true}};

            // WMI checks for changes every 3 seconds, so a plug or unplug can take that long to
            // trigger a scan.
            var query = new WqlEventQuery
            {
                EventClassName = "__InstanceDeletionEvent",
                WithinInterval = new TimeSpan(0, 0, 3),
                Condition = "TargetInstance ISA 'Win32_PnPEntity'"
            };
            _removeWatcher = new ManagementEventWatcher(scope, query);
            _removeWatcher.EventArrived += DeviceEvent;
            _removeWatcher?.Start();
        }

        private void SetupInsertWatcher()
        {
            var scope = new ManagementScope("root\\CIMV2") {Options = {EnablePrivileges = true}};

            var query = new WqlEventQuery
            {
                EventClassName = "__InstanceCreationEvent",
                WithinInterval = new TimeSpan(0, 0, 3),
                Condition = "TargetInstance ISA 'Win32_PnPEntity'"
            };
            _insertWatcher = new ManagementEventWatcher(scope, query);
            _insertWatcher.EventArrived += DeviceEvent;
            _insertWatcher?.Start();
        }

        private void DeviceEvent(object sender, EventArrivedEventArgs e)
        {
            // Any creation or deletion in the two classes triggers a full rescan instead of
            // handling the single device; entities of other classes, or with no ClassGUID, are
            // ignored.
            var targetInstance = (ManagementBaseObject) e.NewEvent["TargetInstance"];
            var classGuid = targetInstance["ClassGUID"] as string;
            if (classGuid != null && (new Guid(classGuid) == MultimediaClassGuid ||
                new Guid(classGuid) == ImagingDeviceClassGuid))
                EvaluateAttachedDevices();
        }

        private void EvaluateAttachedDevices()
        {
            // Devices are enumerated afresh on each scan; one dropped by
            // IsStandardDirectShowDevice counts as absent, so a registered copy of it is torn
            // down.
            var directShowDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);

            var attachedDevices = directShowDevices.OfType<FilterInfo>().Select(o =>
            {
                return new DeviceWrapper(new AttachedDevice(o.Name, o.MonikerString));
            }).Where(a => IsStandardDirectShowDevice(a.Device.Name)).ToArray();

            lock (_deviceListAccessLock)
            {
                // Equality is by name and address, so the new wrappers match registered ones.
                // Except keeps elements of its first sequence: devicesToRemove holds registered
                // wrappers with live sources, and devicesToAdd holds fresh wrappers with none.
                // Except also drops duplicates, so two devices with the same name and address
                // register once.
                var devicesToRemove = _registeredDevices.Except(attachedDevices, new DeviceWrapperComparer()).ToArray();
                var devicesToAdd = attachedDevices.Except(_registeredDevices, new DeviceWrapperComparer()).ToArray();

                foreach (var attachedDevice in devicesToAdd)
                {
                    // A device with no source, because every factory returned null or one threw,
                    // stays unregistered and is offered again on every later scan.
                    attachedDevice.Source = GetVideoSource(attachedDevice.Device);
                    if (attachedDevice.Source != null)
                    {
                        _registeredDevices.Add(attachedDevice);
                        if (!attachedDevice.Source.FirstPartyDevice)
                            _dispatcher.Invoke(() => VideoSources.Add(attachedDevice.Source));
                        else
                        {
                            // First-party sources go just before the first non-first-party source.
                            // Example: [A first-party, B, C] plus first-party D gives index 1 and
                            // [A, D, B, C]; if no non-first-party source exists, D is appended.
                            var index = -1;
                            foreach (var d in VideoSources.Where(d => !d.FirstPartyDevice))
                            {
                                index = VideoSources.IndexOf(d);
                                break;
                            }

                            if (index == -1)
                            {
                                _dispatcher.Invoke(() => VideoSources.Add(attachedDevice.Source));
                            }
                            else
                            {
                                _dispatcher.Invoke(() => VideoSources.Insert(index, attachedDevice.Source));
                            }
                        }
                    }
                }

                foreach (var attachedDevice in devicesToRemove)
                {
                    _registeredDevices.Remove(attachedDevice);
                    // The source is torn down before it leaves the collection.
                    attachedDevice.Source.TearDown();
                    _dispatcher.Invoke(() => VideoSources.Remove(attachedDevice.Source));
                }
            }
        }

        /// <summary>
        /// Keeps any device whose name contains no entry of the tab-separated NonStandardDeviceList
        /// preference, which is re-read on each call. A name that contains an entry is kept only if
        /// some PnP entity's Description contains any entry, not necessarily the same one. Matching
        /// is by case-sensitive substring, and an empty list keeps every device.
        /// </summary>
        private bool IsStandardDirectShowDevice(string name)
        {
            var nonStandardDevices = _preferences
                .GetStringValue("NonStandardDeviceList", "CariVu\tDIAGNOcam")
                .Split(new[] {'\t'}, StringSplitOptions.RemoveEmptyEntries);

            if (nonStandardDevices.Any(name.Contains))
                return IsDirectShowDeviceConnected(nonStandardDevices);

            return true;
        }

        /// <summary>
        /// Scans every Win32_PnPEntity; a null Description counts as empty and so matches no
        /// non-empty name.
        /// </summary>
        private static bool IsDirectShowDeviceConnected(string[] deviceNames)
        {
            using (var searcher = new ManagementObjectSearcher("Select * From Win32_PnPEntity"))
            {
                using (var collection = searcher.Get())
                {
                    foreach (var device in collection)
                    {
                        var details = device.GetPropertyValue("Description") as string ?? "";
                        if (deviceNames.Any(details.Contains))
                            return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Factories are tried in ascending PriorityRanking. Select is lazy, so Create runs one
        /// factory at a time and stops at the first non-null source. An exception from any factory
        /// yields null, and the factories after it are not tried during that scan.
        /// </summary>
        private IVideoSource GetVideoSource(AttachedDevice device)
        {
            try
            {
                return _videoSourceFactories
                    .OrderBy(vsf => vsf.PriorityRanking)
                    .Select(videoSourceFactory => videoSourceFactory.Create(device.Name, device.DeviceAddress))
                    .FirstOrDefault(videoSource => videoSource != null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The watchers stop first, so no new scan starts while sources are torn down. Only the
        /// disposing path releases anything; the finalizer path does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_insertWatcher != null)
                {
                    _insertWatcher.Stop();
                    _insertWatcher.Dispose();
                    _insertWatcher = null;
                }

                if (_removeWatcher != null)
                {
                    _removeWatcher.Stop();
                    _removeWatcher.Dispose();
                    _removeWatcher = null;
                }

                lock (_deviceListAccessLock)
                {
                    // Cleared directly on the calling thread rather than through the dispatcher.
                    VideoSources.Clear();

                    foreach (var device in _registeredDevices) device?.Source?.TearDown();

                    _registeredDevices.Clear();
                    // Factories are cleaned up only after every registered source has been torn
                    // down.
                    foreach (var factory in _videoSourceFactories) factory.CleanUp();
                }
            }
        }

        /// <summary>
        /// Pairs a scanned device with the source a factory created; Source stays null until
        /// GetVideoSource has run.
        /// </summary>
        private class DeviceWrapper
        {
            public DeviceWrapper(AttachedDevice device)
            {
                Device = device;
            }

            public AttachedDevice Device { get; }

            public IVideoSource Source { get; set; }
        }

        /// <summary>
        /// Every hash code is equal, so Except compares each pair with Equals alone.
        /// </summary>
        private class DeviceWrapperComparer : EqualityComparer<DeviceWrapper>
        {
            /// <summary>
            /// Matches when both address and name are equal, or when the Device values are equal by
            /// ==.
            /// </summary>
            public override bool Equals(DeviceWrapper x, DeviceWrapper y)
            {
                return x.Device.DeviceAddress == y.Device.DeviceAddress && x.Device.Name == y.Device.Name ||
                       x.Device == y.Device;
            }

            public override int GetHashCode(DeviceWrapper obj)
            {
                return 0;
            }
        }
    }
}
