/*
 * User preferences for the acquisition module, each change stored and announced through
 * MvvmLight's Set. Several getters are gated by an optional license provider. When it reports a
 * feature as unsupported, the getter returns a fallback, while the stored choice is kept.
 * SeriesUsage counts series use by name, ignoring case. UpdateUsageStats turns those counts into
 * ranks at most once per 30 days.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CariVu.Properties;
using CariVu.Services;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight;

namespace CariVu.Model
{
    public class ModulePreferences : ObservableObject, IModulePreferences
    {
        private const int DefaultVideoCompressionQuality = 70;
        private readonly ILicenseProvider _licenseProvider;
        private ObservableCollection<IAcquisitionSeries> _customSeries = new ObservableCollection<IAcquisitionSeries>();
        private bool _displayToothMap = true;
        private int _guidanceSensitivity = 4;
        private string _lastDeviceUsed = string.Empty;
        private Modes _modes;
        private OrientationMode _orientationMode;
        private AcquisitionModality _preferredModality;
        private bool _saveAsIntraOral = true;
        private ViewModel.YesNoPromptEnum _saveVideoOnExit;
        private bool _showGuidance = true;
        private bool _showGuidanceSensitivity;
        private bool _toothMapNumbered = true;
        private bool _useClearVu;
        private bool _useCompareMode = true;
        private int _videoCompressionQuality = DefaultVideoCompressionQuality;
        private bool _hideLicenseScreens;
        private bool _HideLicenseScreens;

        /// <summary>
        /// Without a license provider, every gated getter returns the configured value.
        /// LastUsageCheck also stays DateTime.MinValue, so the first UpdateUsageStats call ranks at
        /// once.
        /// </summary>
        public ModulePreferences()
        {
        }

        public ModulePreferences(ILicenseProvider licenseProvider)
        {
            _licenseProvider = licenseProvider;
            LastUsageCheck = DateTime.Now;
        }

        public AcquisitionModality PreferredModality
        {
            get => _preferredModality;
            set => Set(ref _preferredModality, value);
        }

        public bool SaveAsIntraOral
        {
            get => _saveAsIntraOral;
            set => Set(ref _saveAsIntraOral, value);
        }

        public ObservableCollection<IAcquisitionSeries> CustomSeries
        {
            get => _customSeries;
            set => Set(ref _customSeries, value);
        }

        public DateTime LastUsageCheck { get; set; }

        public Dictionary<string, int> SeriesUsage { get; } =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public void UpdateUsageStats()
        {
            // Only calendar dates are compared: a last check on the 1st and today on the 30th
            // gives 29 days and returns early; the 31st gives 30 and proceeds.
            if ((DateTime.Now.Date - LastUsageCheck.Date).TotalDays < 30)
            {
                return;
            }

            LastUsageCheck = DateTime.Now;

            // The entries are copied to a list first because the dictionary values are rewritten
            // in the loop. For example, {A:12, B:3, C:7} sorts to A, C, B and becomes A=3, C=2,
            // B=1, so the most used series gets the highest rank.
            var sortableDic = SeriesUsage.ToList();
            sortableDic.Sort(Compare);

            var n = sortableDic.Count;
            foreach (var pair in sortableDic)
            {
                SeriesUsage[pair.Key] = n;
                n--;
            }
        }

        public Modes Modes
        {
            // When video acquisition is not licensed, the mode reads as Still whatever was stored.
            get => GetValueForProtectedFeature(ApplicationFeature.VideoAcquisition, _modes, Modes.Still);
            set => Set(ref _modes, value);
        }

        public bool DisplayToothMap
        {
            get => _displayToothMap;
            set => Set(ref _displayToothMap, value);
        }

        public bool UseCompareMode
        {
            // When comparison mode is not licensed, it reads as false, the default of bool;
            // UseClearVu behaves the same way.
            get => GetValueForProtectedFeature(ApplicationFeature.ComparisonMode, _useCompareMode);
            set => Set(ref _useCompareMode, value);
        }

        public bool HideLicenseScreens
        {
            get => _hideLicenseScreens;
            set => Set(ref _hideLicenseScreens, value);
        }

        public OrientationMode OrientationMode
        {
            get => _orientationMode;
            set => Set(ref _orientationMode, value);
        }

        public bool ShowGuidance
        {
            get => _showGuidance;
            set => Set(ref _showGuidance, value);
        }

        public bool ToothMapNumbered
        {
            get => _toothMapNumbered;
            set => Set(ref _toothMapNumbered, value);
        }

        public int GuidanceSensitivity
        {
            get => _guidanceSensitivity;
            set => Set(ref _guidanceSensitivity, value);
        }

        public bool ShowGuidanceSensitivity
        {
            get => _showGuidanceSensitivity;
            set => Set(ref _showGuidanceSensitivity, value);
        }

        public bool UseClearVu
        {
            get => GetValueForProtectedFeature(ApplicationFeature.ClearVu, _useClearVu);
            set => Set(ref _useClearVu, value);
        }

        public ViewModel.YesNoPromptEnum SaveVideoOnExit
        {
            // Reads as No when video acquisition is not licensed.
            get => GetValueForProtectedFeature(ApplicationFeature.VideoAcquisition, _saveVideoOnExit,
                ViewModel.YesNoPromptEnum.No);
            set => Set(ref _saveVideoOnExit, value);
        }

        public List<string> DeviceNames { get; set; }

        public int VideoCompressionQuality
        {
            get
            {
                // The valid range is 1 to 100. A stored 0, a negative value or 150 is replaced by
                // 70 on read, written to the field without a change notification. The setter
                // itself accepts any value.
                if (_videoCompressionQuality <= 0 || _videoCompressionQuality > 100)
                {
                    _videoCompressionQuality = DefaultVideoCompressionQuality;
                }

                return _videoCompressionQuality;
            }

            set => Set(ref _videoCompressionQuality, value);
        }

        public string LastDeviceUsed
        {
            get => _lastDeviceUsed;
            set => Set(ref _lastDeviceUsed, value);
        }

        private static int Compare(KeyValuePair<string, int> x, KeyValuePair<string, int> y)
        {
            // Orders higher counts first. It never returns 0, so the order of equal counts is not
            // fixed.
            return x.Value > y.Value ? -1 : 1;
        }

        private T GetValueForProtectedFeature<T>(ApplicationFeature feature, T configuredValue,
            T defaultValueWhenNotSupported = default)
        {
            // Only an explicit false from the provider selects the fallback; a null provider
            // counts as supported.
            return _licenseProvider?.SupportsFeature(feature) == false
                ? defaultValueWhenNotSupported : configuredValue;
        }
    }
}
