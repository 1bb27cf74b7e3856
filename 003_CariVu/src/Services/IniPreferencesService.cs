/*
 * Loads and saves module and pedal preferences in an INI file. Plain values go under the section
 * named "Software" and custom series go under "CustomSeries". The constructor uses the file at the
 * storage path if it exists. Otherwise it reads the same-named file in the bang-lib working
 * directory and then writes everything to the storage path, which migrates the settings.
 * ReadValues and CommitChanges handle the same keys in both directions. A missing key mostly falls
 * back to the current in-memory value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Castle.Core.Internal;
using CariVu.Model;
using CariVu.Model.Series;
using CariVu.Utilities;
using CariVu.ViewModel;

namespace CariVu.Services
{
	/// <summary>
	/// IniPreferencesService is responsible for loading the necessary settings from disk.
	/// </summary>
	internal class IniPreferencesService : IPreferencesService
	{
		private readonly IBangLibProvider _bangLibProvider;
		private readonly ILicenseProvider _licenseProvider;
		private readonly IStoragePathProvider _pathProvider;

		/// <summary>
		/// Every read and write goes through this file. The constructor replaces it once when it
		/// migrates from the legacy location.
		/// </summary>
		private readonly IniSettings _settings;

		public IniPreferencesService(IStoragePathProvider pathProvider, IBangLibProvider bangLibProvider, IModulePreferences modulePreferences, ILicenseProvider licenseProvider)
		{
			_pathProvider = pathProvider;
			_licenseProvider = licenseProvider;
			BangLibPreferences = bangLibProvider.BangLibPreferences;
			_bangLibProvider = bangLibProvider;
			// _settings must be set here, before ReadValues runs, because every getter reads
			// through it.
			var havingMigrated = TryGetNewCariVuSettings(out _settings);

			if (!havingMigrated)
				_settings = GetLegacyCariVuSettings();

			ModulePreferences = modulePreferences;
			PedalSettings = new PedalSettings();

			// ClearVu is determined at packaging time now.
			ModulePreferences.UseClearVu = BangLibPreferences.ClearVu;

			// ModulePreferences and PedalSettings must already be assigned, since ReadValues skips
			// either one when it is null. When migrating, the values come from the legacy file.
			ReadValues();

			if (!havingMigrated)
			{
				// After reading from the legacy file, this points _settings at the storage path
				// and writes everything there. On the next start TryGetNewCariVuSettings finds the
				// file and no migration happens.
				_settings = ConvertToNewSettings();
				CommitChanges();
			}
		}

		public IBangLibPreferences BangLibPreferences { get; }

		public IModulePreferences ModulePreferences { get; }
		public PedalSettings PedalSettings { get; }

		public void CommitChanges()
		{
			if (ModulePreferences != null)
			{
				// The stored value is always "CariVu", but ReadValues ignores this key and sets a
				// fixed list.
				WriteValue("DeviceNames", nameof(CariVu));
				WriteValue("AutoOrientationMode", ModulePreferences.OrientationMode);
				WriteValue("usetoothmap", ModulePreferences.DisplayToothMap);
				// Only written when the feature is licensed, so an unlicensed run keeps the stored
				// choice.
				WriteProtectedValue(ApplicationFeature.ComparisonMode, "usecompare", ModulePreferences.UseCompareMode);
				WriteValue("ShowGuidance", ModulePreferences.ShowGuidance);
				WriteValue("GuidanceSensitivity", ModulePreferences.GuidanceSensitivity);
				WriteValue("ShowGuidanceSensitivity", ModulePreferences.ShowGuidanceSensitivity);
				WriteValue("NumberToothMap", ModulePreferences.ToothMapNumbered);
				WriteProtectedValue(ApplicationFeature.VideoAcquisition, "PromptOnVideoExport", ModulePreferences.SaveVideoOnExit);
				WriteValue("LastDeviceUsed", ModulePreferences.LastDeviceUsed);
				WriteValue("VideoCompressionQuality", ModulePreferences.VideoCompressionQuality);
				WriteValue("HideLicenseScreens", ModulePreferences.HideLicenseScreens);

				// refresh the custom series
				_settings.WriteSetting("CustomSeries", null, null); // clears the entire section
				// Usage is stored as comma-joined "name:count" pairs, e.g. "Front:3,Back:1".
				// ReadValues splits it on ',' and ':' to read it back.
				var usageString = string.Empty;
				foreach (var s in ModulePreferences.SeriesUsage)
				{
					if (!usageString.IsNullOrEmpty())
						usageString += ",";

					usageString += s.Key + ":" + s.Value;
				}

				foreach (var deserializedSeries in ModulePreferences.CustomSeries)
				{
					// Each series becomes one value, e.g. "Description:Front,PrimaryDefinition:55-51
					// ,AdultDefinition:18-11 ". A description holding ',' or ':' would not read back
					// intact.
					var customString = string.Format("Description:{0},", deserializedSeries.Description);
					// Each range is followed by a space, so the value ends with one. ReadValues
					// trims it before PopulateTeeth splits on spaces.
					customString += string.Format("PrimaryDefinition:{0},", deserializedSeries.PrimaryTeeth.Aggregate("", (current, range) => current + range + " "));
					customString += string.Format("AdultDefinition:{0}", deserializedSeries.AdultTeeth.Aggregate("", (current, range) => current + range + " "));
					_settings.WriteSetting("CustomSeries", deserializedSeries.Name, customString);
				}

				// Invariant culture matches the DateTime.Parse in ReadValues, so the date reads
				// back on any machine locale.
				WriteValue("LastUsageCheck", ModulePreferences.LastUsageCheck.ToString(CultureInfo.InvariantCulture));
				WriteValue("SeriesUse", usageString);
			}

			// Pedal values are still written when ModulePreferences is null.
			if (PedalSettings is null)
				return;

			WriteValue("pedalsignal", PedalSettings.ComSignalType);
			WriteValue("pedal", PedalSettings.SelectedPedal);
			WriteValue("pedaltype", PedalSettings.SelectedPedalType);
		}

		public void ReadValues()
		{
			if (ModulePreferences != null)
			{
				// Fixed list, not read from the file.
				ModulePreferences.DeviceNames = new List<string> { "CariVu", "DIAGNOcam" };
				ModulePreferences.OrientationMode = GetEnumValue("AutoOrientationMode", ModulePreferences.OrientationMode);

				// The default is the current value as "True"/"False", which GetBoolValue accepts,
				// so a missing key leaves the value unchanged.
				ModulePreferences.DisplayToothMap = GetBoolValue("usetoothmap", ModulePreferences.DisplayToothMap.ToString());
				ModulePreferences.UseCompareMode = GetBoolValue("usecompare", ModulePreferences.UseCompareMode.ToString());
				ModulePreferences.ShowGuidance = GetBoolValue("ShowGuidance", ModulePreferences.ShowGuidance.ToString());
				ModulePreferences.GuidanceSensitivity = GetIntValue("GuidanceSensitivity", ModulePreferences.GuidanceSensitivity);
				ModulePreferences.ShowGuidanceSensitivity = GetBoolValue("ShowGuidanceSensitivity", ModulePreferences.ShowGuidanceSensitivity.ToString());
				ModulePreferences.ToothMapNumbered = GetBoolValue("NumberToothMap", ModulePreferences.ToothMapNumbered.ToString());
				ModulePreferences.LastDeviceUsed = GetValue("LastDeviceUsed", ModulePreferences.LastDeviceUsed);
				// A fixed default of No, not the current value, is used when the key is missing or
				// unparsable.
				ModulePreferences.SaveVideoOnExit = GetEnumValue("PromptOnVideoExport", YesNoPromptEnum.No);
				ModulePreferences.VideoCompressionQuality = GetIntValue("VideoCompressionQuality", ModulePreferences.VideoCompressionQuality);
				ModulePreferences.HideLicenseScreens = GetBoolValue("HideLicenseScreens", ModulePreferences.HideLicenseScreens.ToString());

				var lastChecked = GetValue("LastUsageCheck", ModulePreferences.LastUsageCheck.ToString(CultureInfo.InvariantCulture));
				// DateTime.Parse throws if the stored text is not a date in invariant format.
				ModulePreferences.LastUsageCheck = DateTime.Parse(lastChecked, CultureInfo.InvariantCulture);
				var usageString = GetValue("SeriesUse", string.Empty);
				if (!usageString.IsNullOrEmpty()) // make sure the string fits the bill, we can fall back on defaults in this case
				{
					// Entries without ':' are skipped. Convert.ToInt32 throws on a non-numeric
					// count. Names that are not listed keep their existing counts, because entries
					// are only assigned, never removed.
					var serieses = usageString.Split(',');
					if (!serieses.IsNullOrEmpty())
					{
						var pairs = serieses.Where(use => use.Contains(":")).Select(use => use.Split(':'));
						foreach (var pair in pairs)
						{
							ModulePreferences.SeriesUsage[pair[0]] = Convert.ToInt32(pair[1]);
						}
					}
				}
				// Each key in the section is one series name, and the list is rebuilt from scratch
				// on every read.
				var customSeriesKeys = _settings.GetKeys("CustomSeries");
				ModulePreferences.CustomSeries.Clear();
				foreach (var key in customSeriesKeys)
				{
					if (key.IsNullOrEmpty())
						continue;

					var customString = _settings.GetSetting("CustomSeries", key, "");

					// The key becomes the series name; the description is filled in from the
					// stored value below.
					var customSeries = new CustomSeries(key, "");

					var properties = customString.Split(',');
					if (properties.IsNullOrEmpty()) continue;
					var adultValue = string.Empty;
					var primaryValue = string.Empty;
					// Only the text between the first and second ':' is kept, so a description
					// containing ':' or ',' is cut short.
					var propPairs = properties.Where(val => val.Contains(":"))
						.Select(val => val.Split(':'))
						;

					foreach (var propPair in propPairs)
					{
						switch(propPair[0])
						{
							case "Description":
								customSeries.Description = propPair[1];
								break;
							case "PrimaryDefinition":
								primaryValue = propPair[1].Trim();
								break;
							case "AdultDefinition":
								adultValue = propPair[1].Trim();
								break;
						}

					}
					// PopulateTeeth decides primary or adult from the tooth numbers themselves,
					// not from which key the text came from.
					PopulateTeeth(primaryValue, customSeries);
					PopulateTeeth(adultValue, customSeries);

					ModulePreferences.CustomSeries.Add(customSeries);
				}
				ModulePreferences.UpdateUsageStats();
			}

			if (PedalSettings is null)
				return;

			// Unknown or missing text gives CTSandDSR.
			PedalSettings.ComSignalType = GetEnumValue("pedalsignal", ComSignalType.CTSandDSR);
			// Pedal names are kept in upper case.
			PedalSettings.SelectedPedal = GetValue("pedal", PedalSettings.SelectedPedal).ToUpper();
			PedalSettings.SelectedPedalType = GetEnumValue("pedaltype", PedalSettings.SelectedPedalType);
		}

		private IniSettings ConvertToNewSettings()
		{
			// Path.Combine with a single argument returns it unchanged, so this is the storage
			// path.
			var absolutePath = _pathProvider.GetCariVuSettingsPath();

			return new IniSettings(Path.Combine(absolutePath));
		}

		private bool TryGetNewCariVuSettings(out IniSettings settings)
		{
			var proposedPath = _pathProvider.GetCariVuSettingsPath();
			// The presence of a file at the storage path is what marks migration as done.
			var exists = File.Exists(proposedPath);
			settings = exists ? new IniSettings(proposedPath) : null;
			return exists;
		}

		private IniSettings GetLegacyCariVuSettings()
		{
			var workingDir = _bangLibProvider.WorkingDir;
			// The legacy location is the same file name placed in the bang-lib working directory.
			var settingsFile = Path.GetFileName(_pathProvider.GetCariVuSettingsPath()) ?? string.Empty;
			return new IniSettings(Path.Combine(workingDir, settingsFile));
		}

		private bool GetBoolValue(string key, string defaultValue)
		{
			var value = GetValue(key, defaultValue);
			// "True" and "YES" also count; anything else is false.
			return value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("yes", StringComparison.OrdinalIgnoreCase);
		}

		private int GetIntValue(string key, int defaultValue)
		{
			var value = GetValue(key, defaultValue.ToString());
			int parsedValue;
			// A missing or unparsable value both give defaultValue.
			return int.TryParse(value, out parsedValue) ? parsedValue : defaultValue;
		}

		private TEnum GetEnumValue<TEnum>(string key, TEnum defaultValue) where TEnum : struct
		{
			var value = GetValue(key, defaultValue.ToString());
			TEnum parsedValue;
			// Parsing ignores case, so "no" matches No.
			return Enum.TryParse(value, true, out parsedValue) ? parsedValue : defaultValue;
		}

		private string GetValue(string key, string defaultValue)
		{
			// nameof yields "Software", which is the section for every plain value.
			return _settings.GetSetting(nameof(Properties.Settings.Default.Software), key, defaultValue);
		}

		private void WriteValue<T>(string key, T value)
		{
			// A null value is passed on as null rather than "null".
			_settings.WriteSetting(nameof(Properties.Settings.Default.Software), key, value != null ? value.ToString() : null);
		}

		/// <summary>
		/// Without the licence the getter gives a fallback, not the user's value, so the stored
		/// value is kept.
		/// </summary>
		private void WriteProtectedValue<T>(ApplicationFeature feature, string key, T value)
		{
			// Without the licence the getter gives a fallback, not the user's value, so the stored
			// value is kept.
			if (_licenseProvider.SupportsFeature(feature))
				WriteValue(key, value);
		}

		private static void PopulateTeeth(string toothString, BaseSeries series)
		{
			// An empty definition splits into one empty entry, which the check below treats as
			// nothing to add.
			var toothRanges = new List<string>(toothString.Split(' '));
			if (toothRanges.IsNullOrEmpty() || (toothRanges.Count == 1 && toothRanges[0].IsNullOrEmpty()))
				return;

			// Any character other than letters, digits, space or '-' rejects the whole definition.
			if (toothRanges.Any(range => Regex.IsMatch(range, "[^a-zA-Z0-9 -]")))
				return;

			var ranges = toothRanges.Select(range => new ToothRange(range));

			var first = ranges.FirstOrDefault();
			if (first is null)
				return;
			// All ranges go to one list, chosen by the first tooth of the first range. A
			// definition like "55-51 54" goes to PrimaryTeeth when its Range starts at 55, while
			// "18-11" goes to AdultTeeth.
			var teeth = first.Range.FirstOrDefault() > 48 ? series.PrimaryTeeth : series.AdultTeeth;
			foreach (var range in ranges)
			{
				teeth.Add(range);
			}
		}
	}
}
