/*
 * Declares the contracts for device discovery and per-device settings: a provider lists attached
 * devices as name and address pairs, and a factory returns a preferences store for a given name.
 */
using System.Collections.Generic;

namespace Dental.Acquisition {
	public class AttachedDevice {
		public AttachedDevice(string name, string deviceAddress) {
			Name = name;
			DeviceAddress = deviceAddress;
		}

		/// <summary>
		/// Both setters are private and assigned only in the constructor, so a device's name and
		/// address stay fixed after creation.
		/// </summary>
		public string Name { get; private set; }
		public string DeviceAddress { get; private set; }
	}

	public interface IDevice {
		string Name { get; }
	}

	public interface IDevicePreferences {
		string CariVuDeviceLicense { get; }
		string CameraDeviceLicense { get; }
		string GetStringValue(string key, string defaultValue);
		bool GetBoolValue(string key, bool defaultValue);
		int GetIntValue(string key, int defaultValue);
		void SetStringValue(string key, string value);
		void SetBoolValue(string key, bool value);
		void SetIntValue(string key, int value);
	}

	public interface IDevicePreferencesFactory {
		IDevicePreferences Get(string name);
	}

	public interface IDeviceProvider {
		IEnumerable<AttachedDevice> AllAttachedDevices();
	}
}
