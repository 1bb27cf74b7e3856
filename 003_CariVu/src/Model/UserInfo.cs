/*
 * Declares two preference contracts: a module-wide one that raises PropertyChanged and carries
 * custom series, usage counts, display and acquisition options, and IBangLibPreferences, a
 * read-only set of options. Only IModulePreferences can be written through, and UpdateUsageStats
 * is its single method.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CariVu.ViewModel;
using Dental.Acquisition.Camera;

namespace CariVu.Model
{
    public interface IModulePreferences : INotifyPropertyChanged
    {
        /// <summary>
        /// Settable as a whole and observable per item, so a listener has to watch both
        /// PropertyChanged for replacement and the collection for item changes.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<IAcquisitionSeries> CustomSeries { get; set; }
        /// <summary>
        /// Only a getter: the dictionary instance stays the same, while its string-keyed counts
        /// remain mutable through it.
        /// </summary>
        Dictionary<string, int> SeriesUsage { get; }
        DateTime LastUsageCheck { get; set; }
        Modes Modes { get; set; }
        bool DisplayToothMap { get; set; }
        bool UseCompareMode { get; set; }
        bool HideLicenseScreens { get; set; }
        OrientationMode OrientationMode { get; set; }
        bool ShowGuidance { get; set; }
        bool ToothMapNumbered { get; set; }
        int GuidanceSensitivity { get; set; }
        bool ShowGuidanceSensitivity { get; set; }
        bool UseClearVu { get; set; }
        bool SaveAsIntraOral { get; set; }

        YesNoPromptEnum SaveVideoOnExit { get; set; }

        string LastDeviceUsed { get; set; }
        AcquisitionModality PreferredModality { get; set; }
        List<string> DeviceNames { get; set; }
        int VideoCompressionQuality { get; set; }

        void UpdateUsageStats();
    }

    /// <summary>
    /// Every member is get-only, so consumers of this interface can read the options but never
    /// change them through it.
    /// </summary>
    public interface IBangLibPreferences
    {
        bool UseFDINotation { get; }
        bool FlippedView { get; }
        bool ClearVu { get; }
        bool UseClassicClearVuMode { get; }
        string Culture { get; }
        string VideoImportFolder { get; }
        bool SavePngWithoutAlphaChannel { get; }
    }
}
