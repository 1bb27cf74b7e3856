/*
 * Drives an interactive tooth map: it builds tooth view models for the baby and adult dentitions
 * from the navigation provider, shows one set in Teeth, and pushes the user's choice into the
 * tooth selection service. Input arrives as clicks, arrow keys (bound directly, sent through the
 * messenger, or raised as navigation events by the selection service) and typed shortcut sequences
 * that ToothMapKeyNavigationService decodes. When the series navigator holds a series, the map
 * enters acquisition mode. Arrows then step through the navigator's tooth ranges, and Ranges
 * mirrors them with current, captured and skipped flags. Acquired media marks ranges captured, and
 * the series finishes once every range is captured or skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using CariVu.Model;
using CariVu.Services;
using Dental.Teeth.Utility;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

namespace CariVu.ViewModel
{
	public class ToothMapViewModel : CariVuViewModelBase
	{
		private readonly IApplicationSessionService _applicationSessionService;
		private readonly Dispatcher _dispatcher;
		/// <summary>
		/// Read once from preferences and passed to the provider, so it governs both the tooth
		/// order and which neighbour Left and Right reach.
		/// </summary>
		private readonly bool _flippedView;
		private readonly IPatientService _patientService;
		private readonly IPreferencesService _preferences;
		private readonly ISeriesNavigator _seriesNavigator;
		private readonly ToothMapKeyNavigationService _toothMapService;
		private readonly ToothNo _toothNo;
		private readonly IToothMapNavigationProvider _toothProvider;
		private readonly IToothSelectionService _toothSelectionService;
		/// <summary>
		/// FDI number of the anchor tooth for range selection; 0 means no anchor, so the next
		/// multi-select falls back to a single selection.
		/// </summary>
		private int _firstSelection;
		private bool _acquiringSeries;
		private int _columns;
		/// <summary>
		/// The range collection currently observed. It must be unsubscribed and re-read whenever
		/// the navigator may return a different collection (after an IsPrimary or series name
		/// change), or changes to the new collection would be missed while the old one kept firing.
		/// </summary>
		private ObservableCollection<ToothRange> _currentSeriesTeeth;
		private ICommand _doneCommand;
		/// <summary>
		/// Flipped by EditorLoaded; while true, SelectTooth does nothing and every cached tooth
		/// shows its number and is marked selected.
		/// </summary>
		private bool _editingSeries;
		private bool _isPrimary;
		private ICommand _keyPressedCommand;
		private ICommand _rangeClickCommand;
		private ICommand _seriesEditorLoadedCommand;
		private ICommand _skipRangeCommand;
		private string _toothShortcut;
		private bool _toothShortcutActive;
		/// <summary>
		/// Cached view models for both dentitions; UpdateTeeth only swaps which list fills Teeth,
		/// so the same instances and their service subscriptions are reused.
		/// </summary>
		private List<ToothViewModel> _primaryTeeth = new List<ToothViewModel>();
		private List<ToothViewModel> _secondaryTeeth = new List<ToothViewModel>();

		public ToothMapViewModel(IPreferencesService preferences,
			IToothMapNavigationProvider toothSeriesProvider, ISeriesNavigator seriesNavigator,
			IToothSelectionService toothSelectionService, IPatientService patientService,
			IApplicationSessionService applicationSessionService)
		{
			_preferences = preferences;
			_seriesNavigator = seriesNavigator;
			_seriesNavigator.PropertyChanged += SeriesNavigatorOnPropertyChanged;
			IBangLibPreferences model = _preferences.BangLibPreferences;

			// Captured here so that tooth selection triggered by navigator property changes runs
			// on the thread that built this view model.
			_dispatcher = Dispatcher.CurrentDispatcher;

			_toothProvider = toothSeriesProvider;

			_toothMapService = new ToothMapKeyNavigationService();
			_toothMapService.SequenceDetected += SequenceDetected;
			_toothMapService.KeyPressed += ShortcutKeysTyped;
			_toothSelectionService = toothSelectionService;
			_toothSelectionService.ToothMapNavigationEvent += ToothSelectionServiceOnToothMapNavigationEvent;
			_patientService = patientService;
			_patientService.PropertyChanged += PatientChanged;
			_applicationSessionService = applicationSessionService;
			_applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;

			// Given true when FDI notation is off; it converts internal FDI numbers to the text
			// shown to the user.
			_toothNo = new ToothNo(!model.UseFDINotation);
			_flippedView = model.FlippedView;

			_isPrimary = false;

			Teeth = new ObservableCollection<ToothViewModel>();

			NavigateTeethCommand = new RelayCommand<Key>(OnKeyboardToothNavigation);

			// PopulateTeeth must run first because UpdateTeeth copies from the cached lists it
			// fills.
			PopulateTeeth();
			UpdateTeeth();
			_preferences.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;

			MessengerInstance.Register<NotificationMessage<Key>>(this, "ToothMapViewModel",
				NavigationNotificationReceived);

			_currentSeriesTeeth = _seriesNavigator.Teeth;
			_currentSeriesTeeth.CollectionChanged += CurrentSeriesTeethOnCollectionChanged;

			ToothSelectedCommand = new RelayCommand<ToothViewModel>(OnSelected);
			TeethSelectedCommand = new RelayCommand<ToothViewModel>(OnMultipleSelected);
			UpdateSeriesSingleCommand = new RelayCommand<ToothViewModel>(SelectForCaptureToggleSingle);
			UpdateSeriesMultiCommand = new RelayCommand<ToothViewModel>(SelectForCaptureToggleMulti);

			Ranges = new ObservableCollection<ToothRangeViewModel>();
			// This is a static flag, so it affects every ToothRange, not only this map's ranges.
			ToothRange.ShowUsNumbers = !_preferences.BangLibPreferences.UseFDINotation;
		}

		public bool AcquiringSeries
		{
			get { return _acquiringSeries; }
			set { Set(ref _acquiringSeries, value); }
		}

		public string ActiveSeriesName
		{
			get
			{
				// Names longer than 32 characters are cut to their first 32 plus "...", so a
				// 40-character name is shown as 35 characters.
				if (_seriesNavigator.CurrentSeriesName.Length > 32)
				{
					return _seriesNavigator.CurrentSeriesName.Substring(0, Math.Min(_seriesNavigator.CurrentSeriesName.Length, 32)) + "...";
				}
				else
				{
					return _seriesNavigator.CurrentSeriesName;
				}
			}
		}
		public ObservableCollection<ToothRangeViewModel> Ranges { get; }

		public ICommand KeyPressedCommand
		{
			get { return _keyPressedCommand ?? (_keyPressedCommand = new RelayCommand<Key>(KeyPressedAction)); }
		}

		public ICommand NavigateTeethCommand { get; }

		public bool IsPrimary
		{
			get { return _isPrimary; }
			set
			{
				// The change is detected before Set overwrites the field. UpdateTeeth runs twice:
				// first to swap Teeth to the new dentition, then, after the navigator has switched
				// and the collection is re-subscribed, to recompute capture flags against the new
				// ranges.
				bool changed = _isPrimary != value;
				Set(ref _isPrimary, value);
				if (changed)
				{
					UpdateTeeth();
					_seriesNavigator.IsPrimary = IsPrimary;
					_currentSeriesTeeth.CollectionChanged -= CurrentSeriesTeethOnCollectionChanged;
					_currentSeriesTeeth = _seriesNavigator.Teeth;
					_currentSeriesTeeth.CollectionChanged += CurrentSeriesTeethOnCollectionChanged;
					UpdateTeeth();
				}
			}
		}
		public ObservableCollection<ToothViewModel> Teeth { get; }

		public int Columns
		{
			get { return _columns; }
			set { Set(ref _columns, value); }
		}

		public bool ToothShortcutActive
		{
			get { return _toothShortcutActive; }
			set { Set(ref _toothShortcutActive, value); }
		}

		public string ToothShortcut
		{
			get { return _toothShortcut; }
			// The shortcut is stored upper-cased.
			set { Set(ref _toothShortcut, value.ToUpper()); }
		}

		public bool DiscardKeys { get; set; }

		public ICommand SeriesEditorLoadedCommand
		{
			get { return _seriesEditorLoadedCommand ?? (_seriesEditorLoadedCommand = new RelayCommand<bool>(EditorLoaded)); }
		}

		public ICommand ToothSelectedCommand { get; }
		public ICommand TeethSelectedCommand { get; }

		public ICommand UpdateSeriesSingleCommand { get; }

		public ICommand UpdateSeriesMultiCommand { get; }

		public ICommand DoneCommand
		{
			get
			{
				return _doneCommand ?? (_doneCommand = new RelayCommand(() =>
				{
					// Clearing the name before Finish follows the same sequence used when a series
					// completes automatically after media is acquired.
					_seriesNavigator.CurrentSeriesName = string.Empty;
					_seriesNavigator.Finish();
				}));
			}
		}

		public ICommand RangeClickCommand
		{
			get { return _rangeClickCommand ?? (_rangeClickCommand = new RelayCommand<ToothRangeViewModel>(RangeClick)); }
		}

		public ICommand SkipRangeCommand
		{
			get { return _skipRangeCommand ?? (_skipRangeCommand = new RelayCommand<ToothRangeViewModel>(InvokeSkipRange)); }
		}

		/// <summary>
		/// Next and Up act as Right, Previous and Down as Left, so external navigation takes the
		/// arrow-key path, including series advance and reverse while acquiring; other directions
		/// are ignored.
		/// </summary>
		private void ToothSelectionServiceOnToothMapNavigationEvent(object sender, NavigationDirection navigationDirection)
		{
			switch (navigationDirection)
			{
				case NavigationDirection.Next:
				case NavigationDirection.Up:
					OnKeyboardToothNavigation(Key.Right);
					break;
				case NavigationDirection.Previous:
				case NavigationDirection.Down:
					OnKeyboardToothNavigation(Key.Left);
					break;
			}
		}
		private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Acts only on "AcquiredMedia" with non-null media during a non-AdHoc series being
			// acquired.
			if (e.PropertyName.Equals("AcquiredMedia"))
			{
				if (_applicationSessionService.AcquiredMedia != null)
				{
					if (_seriesNavigator.CurrentSeriesType == SeriesTypes.AdHoc)
						return;
					if (!AcquiringSeries)
						return;

					ToothRangeViewModel rangeViewModel = Ranges.FirstOrDefault(r => r.IsCurrent);
					if (rangeViewModel != null)
					{
						// Captured is assigned, not set, so media for a different tooth number
						// clears the current range's flag.
						rangeViewModel.Captured = rangeViewModel.Teeth.ToRangeInt() == _applicationSessionService.AcquiredMedia.Media.ToothNumber;
					}

					// Only when PresentMedia is false does the navigator move to the next range.
					if (_applicationSessionService.AcquiredMedia.PresentMedia == false)
					{
						_seriesNavigator.Advance();
					}

					// The series ends once no range is left that is neither captured nor skipped.
					if (Ranges.Any(r => !r.Captured && !r.Skipped))
						return;
					_seriesNavigator.CurrentSeriesName = string.Empty;
					_seriesNavigator.Finish();
				}
			}
			
		}

		private void CurrentSeriesTeethOnCollectionChanged(object sender,
			NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			// Only AdHoc series are tracked here: a tooth is marked for capture when any range in
			// the navigator's list contains its number.
			if (_seriesNavigator.CurrentSeriesType != SeriesTypes.AdHoc)
				return;

			foreach (ToothViewModel tooth in Teeth)
			{
				tooth.SelectedForCapture = false;
				List<ToothRange> containingRanges = _seriesNavigator.Teeth.Where(range => range.Range.Contains(tooth.ToothNumber)).ToList();
				foreach (ToothRange range in containingRanges)
				{
					tooth.SelectedForCapture = true;
					break;
				}
			}
		}

		private void SeriesNavigatorOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName.Equals("CurrentSeriesName"))
			{
				// Re-subscribe because a new series can bring a new range collection.
				_currentSeriesTeeth.CollectionChanged -= CurrentSeriesTeethOnCollectionChanged;
				_currentSeriesTeeth = _seriesNavigator.Teeth;
				_currentSeriesTeeth.CollectionChanged += CurrentSeriesTeethOnCollectionChanged;
				UpdateToothSelection();
				if (_seriesNavigator.CurrentSeriesType != SeriesTypes.AdHoc)
				{
					// A series with no ranges for the current dentition flips between baby and
					// adult teeth. The IsPrimary setter then updates the navigator, which raises
					// "IsPrimary" and fills Ranges; the list is then cleared and rebuilt below.
					if (_seriesNavigator.Teeth.Count == 0)
						IsPrimary = !IsPrimary;
				}
				// Ranges is rebuilt in the navigator's order; SkipList indices used by RangeClick
				// and InvokeSkipRange depend on that order.
				Ranges.Clear();
				foreach (ToothRange range in _seriesNavigator.Teeth)
				{
					Ranges.Add(new ToothRangeViewModel
					{
						Teeth = range,
						IsCurrent = range.Equals(_seriesNavigator.CurrentToothRange)
					});
				}
				// ActiveSeriesName is computed, so its change must be raised by hand.
				RaisePropertyChanged("ActiveSeriesName");
			}
			else if (propertyChangedEventArgs.PropertyName.Equals("IsPrimary"))
			{
				Ranges.Clear();
				foreach (ToothRange range in _seriesNavigator.Teeth)
				{
					Ranges.Add(new ToothRangeViewModel
					{
						Teeth = range,
						IsCurrent = range.Equals(_seriesNavigator.CurrentToothRange)
					});
				}
				// Falls back to 0 when there is no current range. Invoke runs SelectTooth
				// synchronously on the captured dispatcher, marking every tooth in the range as
				// active for capture.
				int tooth = _seriesNavigator.CurrentToothRange?.ToRangeInt() ?? 0;
				foreach (var rangeViewModel in Ranges)
				{
					rangeViewModel.IsCurrent = rangeViewModel.Teeth.Equals(_seriesNavigator.CurrentToothRange);
				}
				_dispatcher.Invoke(() => SelectTooth(tooth, true));
			}
			else if (propertyChangedEventArgs.PropertyName.Equals("CurrentToothRange") &&
			         _seriesNavigator.CurrentToothRange != null)
			{
				int tooth = _seriesNavigator.CurrentToothRange?.ToRangeInt() ?? 0;
				foreach (var rangeViewModel in Ranges)
				{
					rangeViewModel.IsCurrent = rangeViewModel.Teeth.Equals(_seriesNavigator.CurrentToothRange);
				}
				_dispatcher.Invoke(() => SelectTooth(tooth, true));
			}
		}

		/// <summary>
		/// Any patient property change resets the map to adult teeth and recomputes the capture
		/// flags.
		/// </summary>
		private void PatientChanged(object sender, PropertyChangedEventArgs e)
		{
			IsPrimary = false;
			UpdateToothSelection();
		}

		private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName.Equals("ToothMapNumbered"))
			{
				UpdateTeeth();
			}
		}

		private void SequenceDetected(object sender, string s)
		{
			// Shortcuts are ignored during acquisition, when the navigator drives the selection.
			if (AcquiringSeries)
				return;

			// A leading zero is dropped and only the next character kept, so "07" looks up "7".
			// "0" alone clears the active teeth; any other text must match a tooth's DisplayText
			// exactly.
			string lookUp = s[0].Equals('0') && s.Length > 1 ? s[1].ToString() : s;
			if (lookUp.Equals("0"))
			{
				_toothSelectionService.ActiveTeeth = 0;
			}
			else
			{
				ToothViewModel t = Teeth.FirstOrDefault(o => o.DisplayText.Equals(lookUp));
				if (t != null)
					SelectTooth(t.ToothNumber);
			}
			// The key buffer is cleared whether or not a tooth matched.
			ClearShortcut();
		}

		private void ShortcutKeysTyped(object sender, string keys)
		{
			ToothShortcut = keys;
			// The shortcut display stays visible only while keys are buffered.
			ToothShortcutActive = keys.Length > 0;
		}

		public override void Cleanup()
		{
			_preferences.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
			_seriesNavigator.PropertyChanged -= SeriesNavigatorOnPropertyChanged;
			_applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
			_patientService.PropertyChanged -= PatientChanged;
			_toothSelectionService.ToothMapNavigationEvent -= ToothSelectionServiceOnToothMapNavigationEvent;
			base.Cleanup();
		}

		private void ClearShortcut()
		{
			_toothMapService.ClearKeys();
		}

		private void KeyPressedAction(Key key)
		{
			// Escape empties the buffer; other keys go to the service, which raises KeyPressed and
			// SequenceDetected.
			if (key == Key.Escape)
			{
				ClearShortcut();
				return;
			}
			_toothMapService.PressKey(key);
		}

		private void NavigationNotificationReceived(NotificationMessage<Key> obj)
		{
			OnKeyboardToothNavigation(obj.Content);
		}

		private void OnKeyboardToothNavigation(Key parameter)
		{
			int tooth = 0;
			ToothViewModel current = Teeth.FirstOrDefault(o => o.IsSelected);
			// With nothing selected, any navigation key starts at tooth 55 (baby teeth) or 18
			// (adult teeth) in FDI numbering.
			if (current == null)
			{
				SelectTooth(IsPrimary ? 55 : 18);
				return;
			}
			int currentTooth = current.ToothNumber;
			switch (parameter)
			{
				case Key.Left:
					// While acquiring, Left and Right move the navigator and select the whole
					// current range by its combined number; otherwise the provider supplies the
					// neighbouring tooth.
					if (AcquiringSeries)
					{
						_seriesNavigator.Reverse();
						tooth = _seriesNavigator.CurrentToothRange.ToRangeInt();
					}
					else
						tooth = _toothProvider.GetPreviousTooth(currentTooth, _flippedView).ToothNumber;
					break;
				case Key.Up:
				case Key.Down:
					// Switching arches has no meaning inside a series, so Up and Down are ignored
					// then.
					if (AcquiringSeries)
						return;
					tooth = _toothProvider.GetToothFromOpposingArch(currentTooth).ToothNumber;
					break;
				case Key.Right:
					if (AcquiringSeries)
					{
						_seriesNavigator.Advance();
						tooth = _seriesNavigator.CurrentToothRange.ToRangeInt();
					}
					else
						tooth = _toothProvider.GetNextTooth(currentTooth, _flippedView).ToothNumber;
					break;
			}
			// Keys not handled above leave tooth at 0, which is passed on as is.
			SelectTooth(tooth);
		}

		private void SelectTooth(int fdiToothNo, bool forCapture = false)
		{
			// Does nothing while the series editor is open, so editing does not disturb the
			// selection service.
			if (_editingSeries)
				return;
			if (forCapture)
			{
				// Every tooth inside the range gets ActiveForCapture set; the others have it
				// cleared.
				foreach (ToothViewModel t in Teeth)
				{
					t.ActiveForCapture = Dental.Teeth.Utility.Teeth.IsToothInRange(t.ToothNumber, fdiToothNo);
				}
			}
			_toothSelectionService.DisplayText = _toothNo.ToothToCountry(fdiToothNo);
			// ToothViewModel instances update their IsSelected through the service's
			// ActiveToothUpdated event.
			_toothSelectionService.ActiveTeeth = fdiToothNo;
		}

		private void PopulateTeeth()
		{
			_primaryTeeth.Clear();
			_secondaryTeeth.Clear();
			_primaryTeeth = GetPrimaryTeeth();
			_secondaryTeeth = GetSecondaryTeeth();
		}

		private List<ToothViewModel> GetPrimaryTeeth()
		{
			return ConvertFdiToothToViewModel(_toothProvider.GetPrimaryTeeth(_flippedView));
		}

		private List<ToothViewModel> GetSecondaryTeeth()
		{
			return ConvertFdiToothToViewModel(_toothProvider.GetSecondaryTeeth(_flippedView));
		}

		private List<ToothViewModel> ConvertFdiToothToViewModel(IEnumerable<FdiTooth> fdiTeeth)
		{
			// Each new view model subscribes to both services in its constructor.
			return fdiTeeth.Select(o => new ToothViewModel(_toothSelectionService, _patientService)
			{
				ToothNumber = o.ToothNumber,
				DisplayText = _toothNo.ToothToCountry(o.ToothNumber),
				Column = o.PositionOnArch
			}).ToList();
		}

		private void UpdateToothSelection()
		{
			SeriesTypes series = _seriesNavigator.CurrentSeriesType;
			// Acquisition mode applies to any non-AdHoc series, and to an AdHoc series once it has
			// ranges.
			AcquiringSeries = series != SeriesTypes.AdHoc || _seriesNavigator.Teeth.Count > 0;
			if (AcquiringSeries)
			{
				ObservableCollection<ToothRange> ranges = _seriesNavigator.Teeth;
				foreach (ToothViewModel tooth in Teeth)
				{
					tooth.SelectedForCapture = false;
					foreach (ToothRange range in ranges.Where(range => range.Range.Contains(tooth.ToothNumber)))
					{
						tooth.SelectedForCapture = true;
					}
				}
			}
			else
			{
				foreach (ToothViewModel tooth in Teeth)
				{
					// Outside acquisition, both capture flags are cleared on every shown tooth.
					tooth.SelectedForCapture = tooth.ActiveForCapture = false;
				}
			}
		}

		private void UpdateTeeth()
		{
			Teeth.Clear();
			foreach (ToothViewModel t in _isPrimary ? _primaryTeeth : _secondaryTeeth)
			{
				t.ShowToothNumber = _editingSeries || _preferences.ModulePreferences.ToothMapNumbered;
				Teeth.Add(t);
			}
			// Teeth span two arches, so the column count is half the tooth count; 32 teeth give 16
			// columns.
			Columns = Teeth.Count/2;
			UpdateToothSelection();
		}

		/// <summary>
		/// Marks every cached tooth selected while editing and deselected otherwise. Outside
		/// editing it also clears the active teeth.
		/// </summary>
		public void ToothmapUpdated()
		{
			foreach (ToothViewModel tvm in _primaryTeeth)
			{
				tvm.IsSelected = _editingSeries;
			}
			foreach (ToothViewModel tvm in _secondaryTeeth)
			{
				tvm.IsSelected = _editingSeries;
			}

			if (_editingSeries)
				return;
			_toothSelectionService.ActiveTeeth = 0;
		}

		private void EditorLoaded(bool visible)
		{
			// The flag flips on every call, so each load toggles editing on and off.
			_editingSeries = !_editingSeries;
			foreach (ToothViewModel tvm in _primaryTeeth)
			{
				tvm.ShowToothNumber = _editingSeries || _preferences.ModulePreferences.ToothMapNumbered;
				tvm.IsSelected = _editingSeries;
			}
			foreach (ToothViewModel tvm in _secondaryTeeth)
			{
				tvm.ShowToothNumber = _editingSeries || _preferences.ModulePreferences.ToothMapNumbered;
				tvm.IsSelected = _editingSeries;
			}

			// On leaving the editor, the navigator's current range is selected again for capture.
			if (_editingSeries || _seriesNavigator.CurrentToothRange == null)
				return;
			SelectTooth(_seriesNavigator.CurrentToothRange.ToRangeInt(), true);
		}

		private void OnSelected(ToothViewModel t)
		{
			// if tooth is already selected, deselect and prevent selection of tooth in doctor and camera
			if (t.IsSelected)
			{
				// During acquisition, clicking a selected tooth keeps it selected.
				if (AcquiringSeries)
					return;
				_toothSelectionService.ActiveTeeth = _firstSelection = 0;
				return;
			}

			t.IsSelected = true;
			_toothSelectionService.DisplayText = t.DisplayText;
			// The clicked tooth becomes the anchor for a later multi-selection.
			_toothSelectionService.ActiveTeeth = _firstSelection = t.ToothNumber;
		}

		private void OnMultipleSelected(ToothViewModel obj)
		{
			// Without an anchor, or when the session forbids multi-selection, this acts as a plain
			// click.
			if (_firstSelection == 0 || !_applicationSessionService.AllowMultiSelect)
			{
				OnSelected(obj);
				return;
			}
			// if multiselect is allowed find first and selected tooth and create range
			var selection = $"{_firstSelection}{obj.ToothNumber.ToString()}";
			foreach (ToothViewModel t in Teeth)
			{
				t.IsSelected = Dental.Teeth.Utility.Teeth.IsToothInRange(t.ToothNumber, Convert.ToInt32(selection));
			}
			int currentTooth = Convert.ToInt32(selection);
			_toothSelectionService.DisplayText = _toothNo.ToothToCountry(currentTooth);
			_toothSelectionService.ActiveTeeth = currentTooth;
		}

		private void SelectForCaptureToggleSingle(ToothViewModel t)
		{
			// Capture toggles are delegated to the selection service; the flag chooses single or
			// multi mode.
			_toothSelectionService.UpdateSeriesSelection(t.ToothNumber, false);
		}

		private void SelectForCaptureToggleMulti(ToothViewModel t)
		{
			_toothSelectionService.UpdateSeriesSelection(t.ToothNumber, true);
		}

		private void RangeClick(ToothRangeViewModel obj)
		{
			int i = Ranges.IndexOf(obj);
			// SkipList holds indices into Ranges; skipped ranges cannot be jumped to.
			if (_seriesNavigator.SkipList.Contains(i))
				return;
			_seriesNavigator.SkipTo(obj.Teeth);
		}

		private void InvokeSkipRange(ToothRangeViewModel obj)
		{
			// Toggles the skip; skipping the current range moves the navigator on at once, while
			// un-skipping does not move it.
			obj.Skipped = !obj.Skipped;
			int i = Ranges.IndexOf(obj);
			if (_seriesNavigator.SkipList.Contains(i))
			{
				_seriesNavigator.SkipList.Remove(i);
			}
			else
			{
				_seriesNavigator.SkipList.Add(i);
				if (_seriesNavigator.CurrentToothRange.Equals(obj.Teeth))
				{
					_seriesNavigator.Advance();
				}
			}
		}
	}
}
