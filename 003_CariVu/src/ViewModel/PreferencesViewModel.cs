/*
 * Binds a preferences screen to the module preferences, pedal settings and active video source.
 * Each PropertyChanged from either settings object commits all preferences on a background task,
 * and property setters write values through to the active video source. The constructor subscribes
 * to those events and builds the navigation pages: a module page, plus one device page chosen by
 * device type when a source is active. OnLoaded rebuilds those pages, fills the resolution list
 * and selects the first location. Setting IsCompare forces IsFullScreen to its opposite and
 * mirrors the flag into UseCompareMode and the session's AcquireMode, and Cleanup detaches the two
 * event handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Accord.Video.DirectShow;
using CariVu.Model;
using CariVu.Properties;
using CariVu.Services;
using CariVu.View;
using Dental.Acquisition.Camera;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace CariVu.ViewModel
{
    public class PreferencesViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly IBangLibProvider _bangLibProvider;
        private readonly IPedalService _pedalService;
        private readonly INavigationService _preferencesNavigationService;
        private readonly IPreferencesService _preferencesService;
        private readonly IVideoSourceService _videoSourceService;
        private bool _acquireControlsEnabled;
        private ICommand _compareCommand;
        private ICommand _fullScreenCommand;
        private bool _isCompare;
        private bool _isFullScreen;
        private ICommand _loadPedalsCommand;
        private bool _navigationButtonsEnabled;
        private VideoCapabilities _resolution;
        private NavigationLocation _selectedLocation;
        private bool _singleClickAcquire;
        /// <summary>
        /// Refers to the same object as _preferencesNavigationService, assigned at the end of the
        /// constructor. Pages are built through this field and navigation goes through the
        /// interface field.
        /// </summary>
        private readonly NavigationService _navService;

        public PreferencesViewModel(IPreferencesService preferencesService, IPedalService pedalService,
            IVideoSourceService videoSourceService, IBangLibProvider bangLibProvider, IApplicationSessionService applicationSessionService)
        {
            _bangLibProvider = bangLibProvider;
            _preferencesService = preferencesService;
            // These subscriptions stay attached until Cleanup removes them, so every change to
            // either object reaches Ok and triggers a commit.
            _preferencesService.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;
            _preferencesService.PedalSettings.PropertyChanged += PedalSettingsOnPropertyChanged;
            _applicationSessionService = applicationSessionService;
            _pedalService = pedalService;
            LoadedCommand = new RelayCommand(OnLoaded);
            AvailablePorts = new ObservableCollection<string>();
            PedalTypes = new ObservableCollection<ComboItem<PedalType>>(BuildPedalTypeItems());
            OrientationModes = new ObservableCollection<ComboItem<OrientationMode>>(BuildOrientationItems());
            DeviceConfigureCommand = new RelayCommand(ConfigureDevice, () => true);
            _videoSourceService = videoSourceService;

            _navService = new NavigationService("PreferencesContainer");
            _navService.AddPage<PreferencesModuleControl>(Properties.Resources.PreferencesView_ui_ModuleHeader);
            // Without an active source only the module page exists; with one, exactly one device
            // page is added, chosen by DeviceType.
            if (_videoSourceService.ActiveVideoSource != null)
            {
                if(_videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination)
                {
                    _navService.AddPage<PreferencesCariVuDeviceControl>(Properties.Resources.PreferencesView_ui_DeviceHeader);
                }
                else
                {
                    _navService.AddPage<PreferencesDexCamDeviceControl>(Properties.Resources.PreferencesView_ui_DeviceHeader);
                }
            }
            // Assigning through the property runs the IsCompare setter's side effects at
            // construction. If UseCompareMode is true, IsFullScreen becomes false and the
            // session's AcquireMode becomes false.
            IsCompare = _preferencesService.ModulePreferences.UseCompareMode;
            _preferencesNavigationService = _navService;
        }

        #region Public Properties, Methods
        public ObservableCollection<string> AvailablePorts { get; }
        public ObservableCollection<ComboItem<PedalType>> PedalTypes { get; }
        public ObservableCollection<ComboItem<OrientationMode>> OrientationModes { get; }
        /// <summary>
        /// Stays null until OnLoaded assigns it, and ResolutionAvailable reads its Count.
        /// </summary>
        public ObservableCollection<ComboItem<VideoCapabilities>> Capabilities { get; private set; }
        public bool ResolutionAvailable => Capabilities.Count > 0;

        public VideoCapabilities Resolution
        {
            get => _resolution;
            set
            {
                // The chosen resolution is pushed to the active source when one exists. When no
                // source is active only the backing field changes, which includes the null that
                // OnLoaded assigns in that case.
                Set(ref _resolution, value);
                if (_videoSourceService.ActiveVideoSource != null)
                {
                    _videoSourceService.ActiveVideoSource.Resolution = value;
                }
            }
        }

        public IEnumerable<NavigationLocation> NavigableLocations => _preferencesNavigationService.NavigableLocations;

        public NavigationLocation SelectedLocation
        {
            get => _selectedLocation;
            set
            {
                Set(ref _selectedLocation, value);
                // A null selection is stored and raised, but no navigation happens.
                if (value == null)
                {
                    return;
                }
                _preferencesNavigationService.NavigateTo(_selectedLocation.SourceKey);
            }
        }

        public ICommand LoadPedalsCommand
        {
            // Created on first read and reused afterwards.
            get { return _loadPedalsCommand ?? (_loadPedalsCommand = new RelayCommand(LoadPedals)); }
        }

        public bool ShowSingleClick
        {
            // True only when a source is active, it is not a snapshot camera, and it is a
            // first-party device.
            get { return _videoSourceService.ActiveVideoSource != null && !_videoSourceService.ActiveVideoSource.SnapshotCamera && _videoSourceService.ActiveVideoSource.FirstPartyDevice; }
        }

        public bool SingleClickAcquire
        {
            // Each read copies the source's value into the backing field, or true when there is no
            // source. The setter's Set therefore compares against the last value read and raises
            // PropertyChanged only when the new value differs from it.
            get { return _singleClickAcquire = _videoSourceService?.ActiveVideoSource?.SingleClickAcquire ?? true; }
            set
            {
                Set(ref _singleClickAcquire, value);
                if (_videoSourceService.ActiveVideoSource != null)
                {
                    _videoSourceService.ActiveVideoSource.SingleClickAcquire = value;
                }
            }
        }

        public bool AcquireControlsEnabled
        {
            // Same pattern as SingleClickAcquire: the read refreshes the field from the source,
            // defaulting to true.
            get { return _acquireControlsEnabled = _videoSourceService?.ActiveVideoSource?.AcquireControlsEnabled ?? true; }
            set
            {
                Set(ref _acquireControlsEnabled, value);
                if (_videoSourceService.ActiveVideoSource != null)
                {
                    _videoSourceService.ActiveVideoSource.AcquireControlsEnabled = value;
                }
            }
        }

        public bool NavigationControlsEnabled
        {
            // Same read-through pattern, defaulting to true when no source is active.
            get { return _navigationButtonsEnabled = _videoSourceService?.ActiveVideoSource?.NavigationControlsEnabled ?? true; }
            set
            {
                Set(ref _navigationButtonsEnabled, value);
                if (_videoSourceService.ActiveVideoSource != null)
                {
                    _videoSourceService.ActiveVideoSource.NavigationControlsEnabled = value;
                }
            }
        }

        public IModulePreferences ModulePreferences => _preferencesService.ModulePreferences;
        public PedalSettings PedalSettings => _preferencesService.PedalSettings;

        public ICommand LoadedCommand { get; }
        public ICommand DeviceConfigureCommand { get; }

        public bool ShowVideoImportOptions => !_bangLibProvider.SupportsDirectVideoImport;
        #endregion

        #region Full Screen and Compare Commands
        public bool IsFullScreen
        {
            get { return _isFullScreen; }
            set { Set(ref _isFullScreen, value); }
        }

        public ICommand FullScreenCommand
        {
            get { return _fullScreenCommand ?? (_fullScreenCommand = new RelayCommand<bool>(FullScreenInvoke)); }
            set { Set(ref _fullScreenCommand, value); }
        }

        public bool IsCompare
        {
            get { return _isCompare; }
            set
            {
                // Set runs first, so the lines below read the new value. Setting true gives
                // UseCompareMode true, IsFullScreen false and AcquireMode false; setting false
                // gives the reverse.
                Set(ref _isCompare, value);
                ModulePreferences.UseCompareMode = IsCompare;
                IsFullScreen = !IsCompare;
                _applicationSessionService.AcquireMode = !IsCompare;
            }
        }

        public ICommand CompareCommand
        {
            get { return _compareCommand ?? (_compareCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<bool>(CompareInvoke)); }
            set { Set(ref _compareCommand, value); }
        }
        #endregion Full Screen and Compare Commands

        #region Private Methods
        private void UpdateNavigationOptions()
        {
            // Pages are cleared and re-added so the device page matches the source that is active
            // now, which may differ from the one seen in the constructor. The two
            // RaisePropertyChanged calls make bindings re-read the location list and the
            // selection.
            _navService.ClearPages();
            _navService.AddPage<PreferencesModuleControl>(Properties.Resources.PreferencesView_ui_ModuleHeader);
            if (_videoSourceService.ActiveVideoSource != null)
            {
                if (_videoSourceService.ActiveVideoSource.DeviceType == DeviceTypes.Transillumination)
                {
                    _navService.AddPage<PreferencesCariVuDeviceControl>(Properties.Resources.PreferencesView_ui_DeviceHeader);
                }
                else
                {
                    _navService.AddPage<PreferencesDexCamDeviceControl>(Properties.Resources.PreferencesView_ui_DeviceHeader);
                }
            }
            RaisePropertyChanged("NavigableLocations");
            RaisePropertyChanged("SelectedLocation");
        }

        private IEnumerable<ComboItem<OrientationMode>> BuildOrientationItems()
        {
            // Yields one item per enum value. Select is deferred, but the ObservableCollection
            // constructor enumerates it at once, so an enum value with no case in GetDisplayText
            // throws during construction.
            return ((OrientationMode[])Enum.GetValues(typeof(OrientationMode))).Select(
                autoOrientationMode => new ComboItem<OrientationMode>
                {
                    DisplayText = GetDisplayText(autoOrientationMode),
                    Value = autoOrientationMode
                });
        }

        private IEnumerable<ComboItem<VideoCapabilities>> BuildResolutions()
        {
            // Returns an empty sequence when there is no service, no active source or no
            // capability list, which leaves ResolutionAvailable false.
            if(_videoSourceService?.ActiveVideoSource?.Capabilities == null)
            {
                return Enumerable.Empty<ComboItem<VideoCapabilities>>();
            }
            // Each capability becomes an item showing width, height and average frame rate; for
            // example 640, 480 and 30 display as "640x480 (30)". ToList materializes the items
            // once.
            return _videoSourceService.ActiveVideoSource.Capabilities
                .Select(res => new ComboItem<VideoCapabilities>
                {
                    DisplayText = String.Format("{0}x{1} ({2})", res.FrameSize.Width, res.FrameSize.Height, res.AverageFrameRate),
                    Value = res
                })
                .ToList();
        }

        private string GetDisplayText(OrientationMode autoOrientationMode)
        {
            switch (autoOrientationMode)
            {
                case OrientationMode.Ior:
                    return Resources.PreferencesViewModel_GetDisplayText_Intra_oral_Radiograph_Orientation;
                case OrientationMode.Iop:
                    return Resources.PreferencesViewModel_GetDisplayText_Intra_oral_Photograph_Orientation;
            }
            // Reached only for values not listed above.
            throw new ArgumentOutOfRangeException("autoOrientationMode", autoOrientationMode, null);
        }

        private void PedalSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Any pedal setting change commits all preferences, not just the pedal settings.
            Ok();
        }

        private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // On a device change the resolution is reloaded from the new active source. This goes
            // through the Resolution setter, which also writes the value back to that source, and
            // the commit follows in every case.
            if (propertyChangedEventArgs.PropertyName.Equals("LastDeviceUsed"))
            {
                Resolution = _videoSourceService?.ActiveVideoSource?.Resolution;
            }
            Ok();
        }

        private IEnumerable<ComboItem<PedalType>> BuildPedalTypeItems()
        {
            return ((PedalType[])Enum.GetValues(typeof(PedalType))).Select(
                pedalType => new ComboItem<PedalType>
                {
                    DisplayText = GetDisplayText(pedalType),
                    Value = pedalType
                });
        }

        private string GetDisplayText(PedalType pedalType)
        {
            switch (pedalType)
            {
                case PedalType.SingleDownUp:
                    return Resources.PreferencesViewModel_GetDisplayText_Single__Down_Up;
                case PedalType.SingleDownOnly:
                    return Resources.PreferencesViewModel_GetDisplayText_Single__Down_Only;
                case PedalType.DoubleMoveCapture:
                    return Resources.PreferencesViewModel_GetDisplayText_Double__Move___Capture;
                case PedalType.DoubleCaptureMove:
                    return Resources.PreferencesViewModel_GetDisplayText_Double__Capture___Move;
            }
            // Reached only for pedal types not listed above; BuildPedalTypeItems would surface it
            // at construction.
            throw new ArgumentOutOfRangeException("pedalType", pedalType, null);
        }

        private void OnLoaded()
        {
            UpdateNavigationOptions();

            // A new collection instance is assigned, so PropertyChanged is raised for Capabilities
            // and ResolutionAvailable to let a binding made earlier pick up the new list.
            Capabilities = new ObservableCollection<ComboItem<VideoCapabilities>>(BuildResolutions());
            RaisePropertyChanged("Capabilities");
            RaisePropertyChanged("ResolutionAvailable");
            // Runs after the list is rebuilt, so the binding can match the current resolution
            // against the new items.
            Resolution = _videoSourceService?.ActiveVideoSource?.Resolution;
            // Assigning through the property navigates to that location; First throws if the list
            // is empty.
            SelectedLocation = NavigableLocations.First();
        }

        private void LoadPedals()
        {
            var pedalPortNames = _pedalService.GetPedalPortNames();
            // Synchronizes in place rather than replacing the collection, so existing entries keep
            // their order and new names are appended. For example, ports [COM1, COM2] with service
            // names [COM2, COM3] become [COM2, COM3].
            foreach (var name in pedalPortNames.Where(name => !AvailablePorts.Contains(name)))
            {
                AvailablePorts.Add(name);
            }
            // ToArray copies the names to remove before any Remove call, because removing from
            // AvailablePorts while enumerating it would throw InvalidOperationException.
            foreach (var name in AvailablePorts.Where(name => !pedalPortNames.Contains(name)).ToArray())
            {
                AvailablePorts.Remove(name);
            }
        }

        private void Ok()
        {
            // The task is not awaited, so the caller returns at once and any exception from
            // CommitChanges is not observed here.
            System.Threading.Tasks.Task.Run(() =>
            {
                _preferencesService.CommitChanges();
            });
        }

        private void ConfigureDevice()
        {
            _videoSourceService.DisplayConfiguration();
        }

        private void FullScreenInvoke(bool isFullScreenOn)
        {
            // Trace: with false, IsFullScreen becomes true and IsCompare false. With true while
            // not full screen, IsFullScreen becomes false and IsCompare true. With true while
            // already full screen, nothing changes.
            if (IsFullScreen && isFullScreenOn)
            {
                return;
            }
            IsFullScreen = !isFullScreenOn;
            IsCompare = !IsFullScreen;
        }

        private void CompareInvoke(bool isCompare)
        {
            // Trace: with false, IsCompare becomes true and the IsCompare setter and this method
            // both set IsFullScreen false. With true while compare is off, IsCompare stays false
            // and IsFullScreen becomes true. With true while compare is on, nothing changes.
            if (IsCompare && isCompare)
            {
                return;
            }
            IsCompare = !isCompare;
            IsFullScreen = !IsCompare;
        }

        #endregion

        public override void Cleanup()
        {
            // Detaches both handlers so the shared settings objects no longer call into this
            // instance or trigger its commits.
            _preferencesService.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
            _preferencesService.PedalSettings.PropertyChanged -= PedalSettingsOnPropertyChanged;
            base.Cleanup();
        }
    }
}
