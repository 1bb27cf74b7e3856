/*
 * Drives a screen where the user picks a predefined or custom acquisition series, or builds a new
 * ad hoc one from tooth selections, and then saves, copies, edits, deletes or starts capture with
 * it. Options are rebuilt from the series provider into a canned list and a custom list, and the
 * selection is held by each option's IsSelected flag. The active series is held by the series
 * navigator: setting its CurrentSeriesName switches series, and its PropertyChanged events drive
 * EditMode. Tooth picks arrive through the tooth selection service's SeriesUpdated event and
 * become ranges in the navigator's Teeth collection. Cleanup detaches both handlers that the
 * constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Castle.Core.Internal;
using CariVu.Behaviors.DragDrop;
using CariVu.Model;
using CariVu.Model.Dialog;
using CariVu.Model.Series;
using CariVu.Modules;
using CariVu.Properties;
using CariVu.Services;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Teeth = Dental.Teeth.Utility.Teeth;

namespace CariVu.ViewModel
{
    public class SeriesSelectionViewModel : ViewModelBase
    {
        private readonly IDialogMessageService _dialogMessageService;
        private readonly INavigationService _navigationService;
        private readonly ISeriesNavigator _seriesNavigator;
        private readonly ISeriesProvider _seriesProvider;
        private readonly IToothSelectionService _toothSelectionService;
        private ICommand _deleteRangeCommand;
        private ICommand _dropGuideCommand;
        /// <summary>
        /// Flipped on every Loaded call, so only odd-numbered loads set the screen up. Tooth
        /// selection events are ignored while it is false.
        /// </summary>
        private bool _editable;
        private bool _editMode;
        /// <summary>
        /// Tooth number of the last single-tooth pick, used as the anchor of a multi-edit range.
        /// Zero means no anchor yet.
        /// </summary>
        private int _lastSeriesDefinitionToothSelection;
        private ICommand _saveCommand;
        private string _savingName = string.Empty;
        private string _seriesDescription = string.Empty;

        public SeriesSelectionViewModel(ISeriesNavigator seriesNavigator, ISeriesProvider seriesProvider,
            INavigationService navigationService, IDialogMessageService messageService,
            IToothSelectionService toothSelectionService)
        {
            _seriesProvider = seriesProvider;
            _navigationService = navigationService;
            _dialogMessageService = messageService;
            _seriesNavigator = seriesNavigator;
            _seriesNavigator.PropertyChanged += SeriesNavigatorOnPropertyChanged;
            _toothSelectionService = toothSelectionService;
            _toothSelectionService.SeriesUpdated += SeriesModified;

            // Capture can start only when the navigator's current series is not ad hoc.
            StartCommand = new RelayCommand(
                () => { _navigationService.NavigateTo(NavigationConstants.Capture); },
                () => StartEnabled);
            CancelCommand = new RelayCommand(InvokeCancel);
            LoadedCommand = new RelayCommand<bool>(OnLoaded);
            // Copy needs a selected option whose DisplayText matches a provider series by name.
            // Edit and delete also require that series to be Custom, so an option with no matching
            // series disables all three commands.
            CopySeriesCommand = new RelayCommand(InvokeCopySeries, SelectionIsCopyable);
            EditSeriesCommand = new RelayCommand(InvokeEditSeries, SelectionIsEditable);
            DeleteSeriesCommand = new RelayCommand(InvokeDeleteSeries, SelectionIsEditable);
        }

        public string SavingName
        {
            get => _savingName;
            set
            {
                // Each setter calls UpdateUI because ValidName and SaveEnabled are computed from
                // these fields and have no setters of their own.
                Set("SavingName", ref _savingName, value);
                UpdateUI();
            }
        }

        public string SeriesDescription
        {
            get => _seriesDescription;
            set
            {
                Set("SeriesDescription", ref _seriesDescription, value);
                UpdateUI();
            }
        }

        public ObservableCollection<SeriesViewModel> CannedSeriesOptions { get; } =
            new ObservableCollection<SeriesViewModel>();

        public ObservableCollection<SeriesViewModel> CustomSeriesOptions { get; } =
            new ObservableCollection<SeriesViewModel>();

        public bool ValidName => SeriesNameValidator.Validate(SavingName);

        /// <summary>
        /// A new series can be saved only while the navigator is ad hoc and holds at least one
        /// range.
        /// </summary>
        public bool ValidNewSeries => _seriesNavigator.CurrentSeriesType == SeriesTypes.AdHoc &&
                                      _seriesNavigator.Teeth.Count > 0;

        public bool SaveEnabled => ValidName && ValidNewSeries;

        public bool StartEnabled => _seriesNavigator.CurrentSeriesType != SeriesTypes.AdHoc;

        public bool EditMode
        {
            get => _editMode;
            set => Set("EditMode", ref _editMode, value);
        }

        public ICommand DeleteSeriesCommand { get; set; }
        public ICommand EditSeriesCommand { get; set; }
        public ICommand CopySeriesCommand { get; set; }

        public ICommand DropGuideCommand => _dropGuideCommand ?? (_dropGuideCommand =
                                                new DropCommand(OnGuideDropped));

        /// <summary>
        /// Builds a new list on each access, canned options first. After BuildSeriesOptions, index
        /// 0 is the Create New Series entry. Changing IsSelected on its items changes the real
        /// options, but adding to or removing from the list does not.
        /// </summary>
        private List<SeriesViewModel> SeriesOptions => CannedSeriesOptions.Concat(CustomSeriesOptions).ToList();

        public ObservableCollection<ToothRange> Ranges => _seriesNavigator.Teeth;

        public ICommand StartCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand LoadedCommand { get; }
        public ICommand SaveCommand => _saveCommand ?? (_saveCommand = new RelayCommand(InvokeSave));

        public ICommand DeleteRangeCommand =>
            _deleteRangeCommand ?? (_deleteRangeCommand = new RelayCommand<ToothRange>(InvokeDeleteRange));

        /// <summary>
        /// The derived flags and Ranges have no setters, so bindings refresh only when these
        /// notifications are raised by hand after each change.
        /// </summary>
        private void UpdateUI()
        {
            RaisePropertyChanged("ValidName");
            RaisePropertyChanged("SaveEnabled");
            RaisePropertyChanged("StartEnabled");
            RaisePropertyChanged("ValidNewSeries");
            RaisePropertyChanged("Ranges");
        }

        private SeriesViewModel GetSelectedSeriesViewModel()
        {
            // If more than one option is flagged, a canned option wins over a custom one because
            // of the concatenation order.
            return SeriesOptions.FirstOrDefault(series => series.IsSelected);
        }

        private IAcquisitionSeries GetSelectedSeries()
        {
            var svm = GetSelectedSeriesViewModel();
            if (svm != null)
                return _seriesProvider.Series.FirstOrDefault(series => series.Name.Equals(svm.DisplayText));
            return null;
        }

        private bool SelectionIsCopyable()
        {
            var series = GetSelectedSeriesViewModel();
            return series != null && _seriesProvider.Series.Any(s => s.Name.Equals(series.DisplayText));
        }

        private bool SelectionIsEditable()
        {
            var series = GetSelectedSeriesViewModel();
            // The Where/Select/FirstOrDefault chain yields false when no series has that name.
            return series != null
                   && _seriesProvider.Series.Where(s => s.Name.Equals(series.DisplayText))
                       .Select(s => s.Type == SeriesTypes.Custom)
                       .FirstOrDefault();
        }

        private void InvokeCancel()
        {
            // TakeWhile(EditMode) passes all options or none, so the chain amounts to: EditMode,
            // some option selected, and at least one range. In that case the edit is dropped and
            // the selected saved series is reloaded. Otherwise the name is cleared and the view
            // returns to capture.
            if (SeriesOptions.TakeWhile(series => EditMode)
                .Where(series => series.IsSelected)
                .TakeWhile(series => Ranges.Count > 0)
                .Any())
            {
                // The saved name of the selected series is captured before CleanSeries runs.
                var series = GetSelectedSeries()?.Name ?? string.Empty;
                CleanSeries();
                // Falls back to an empty name when the selected option has no saved series.
                _seriesNavigator.CurrentSeriesName = series;
            }
            else
            {
                _seriesNavigator.CurrentSeriesName = string.Empty;
                _navigationService.NavigateTo(NavigationConstants.Capture);
            }
        }

        private void OnLoaded(bool visible)
        {
            // The visible argument is not read. Only this toggle decides whether the load goes on
            // to set the screen up.
            _editable = !_editable;

            SeriesDescription = SavingName = string.Empty;

            if (!_editable) return;
            // Clearing the name raises the navigator handler, which sets EditMode from the series
            // type. EditMode is then forced to true whatever that type is.
            _seriesNavigator.CurrentSeriesName = string.Empty;
            EditMode = true;
            BuildSeriesOptions();

            // Selects the first option, which is the Create New Series entry.
            var seriesViewModel = SeriesOptions.FirstOrDefault();
            if (seriesViewModel != null) seriesViewModel.IsSelected = true;
            UpdateUI();
        }

        private void BuildSeriesOptions()
        {
            CannedSeriesOptions.Clear();
            CustomSeriesOptions.Clear();

            // Always added first. Its click runs OnClickCleanSeries instead of OnSeriesClick, so
            // picking it clears the fields rather than loading a named series.
            CannedSeriesOptions.Add(new SeriesViewModel(Resources.SeriesSelectionViewModel_BuildSeriesOptions_Create_New_Series, OnClickCleanSeries));

            // Non-custom series fill the canned list and Custom series fill the custom list. Each
            // gets its own click command bound to OnSeriesClick.
            foreach (var series in _seriesProvider.Series.Where(s => s.Type != SeriesTypes.Custom))
            {
                CannedSeriesOptions.Add(new SeriesViewModel(series)
                {
                    ClickCommand =
                        new RelayCommand<SeriesViewModel>(OnSeriesClick)
                });
            }

            foreach (var series in _seriesProvider.Series.Where(s => s.Type == SeriesTypes.Custom))
            {
                CustomSeriesOptions.Add(new SeriesViewModel(series)
                {
                    ClickCommand =
                        new RelayCommand<SeriesViewModel>(OnSeriesClick)
                });
            }
        }

        private void InvokeEditSeries()
        {
            if (GetSelectedSeriesViewModel() == null)
                return;

            InvokeEdit();
        }

        private void InvokeCopySeries()
        {
            var series = GetSelectedSeriesViewModel();
            if (series == null)
                return;

            // The copy name comes from the navigator's current series, not from the selected
            // option. Save(false) stores the copy as a new custom series and makes it current, and
            // InvokeEdit then opens it for editing.
            SavingName = GetNewCopyName();
            SeriesDescription = series.Description;
            Save(false);
            InvokeEdit();
        }

        private string GetNewCopyName()
        {
            var name = _seriesNavigator.CurrentSeriesName;
            return GetNewCopyName(name);
        }

        /// <summary>
        /// A count of zero tries the plain name first. Example: if "Molars" and "Molars Copy(1)"
        /// both exist, the loop returns "Molars Copy(2)".
        /// </summary>
        private string GetNewCopyName(string name, int count = 0)
        {
            while (true)
            {
                var compName = name;
                if (count > 0) compName = string.Format("{0} Copy({1})", name, count);
                if (!_seriesProvider.Series.Any(series => series.Name.Equals(compName))) return compName;
                count++;
            }
        }

        private void InvokeDeleteSeries()
        {
            var deleteSeriesMessage = new YesNoDialogMessage(
                "DeleteCustomSeries",
                Resources.SeriesSelectionViewModel_InvokeDeleteSeries_Delete_Confirmation,
                Resources.SeriesSelectionViewModel_InvokeDeleteSeries_This_series_will_be_permanently_deleted___Continue__,
                dlg =>
                {
                    // The selection is read again when the user confirms, and only a Custom series
                    // is removed.
                    var series = GetSelectedSeries();
                    if (series == null || series.Type != SeriesTypes.Custom)
                        return;
                    _seriesProvider.RemoveSeries(series);
                    BuildSeriesOptions();
                    CleanSeries();
                    // The rebuilt options start unselected, so the first entry is selected
                    // explicitly.
                    var seriesViewModel = SeriesOptions.FirstOrDefault();
                    if (seriesViewModel != null) seriesViewModel.IsSelected = true;
                }, dlg => { }) {CanRemember = false};
            _dialogMessageService.RaiseMessage(deleteSeriesMessage);
        }

        private void OnClickCleanSeries()
        {
            var series = SeriesOptions.FirstOrDefault();
            // HandleUnsavedChanges may show a discard prompt. If it does, its Yes callback selects
            // this entry with an empty series name.
            if (series == null || HandleUnsavedChanges(series, string.Empty))
                return;

            foreach (var option in SeriesOptions)
                option.IsSelected = false;
            series.IsSelected = true;
            CleanSeries();
        }

        public void CleanSeries()
        {
            _seriesNavigator.CurrentSeriesName = string.Empty;
            SeriesDescription = SavingName = string.Empty;
            UpdateUI();
        }

        private void SeriesNavigatorOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only a change of series name re-evaluates EditMode: an ad hoc series means the user
            // is defining one.
            if (propertyChangedEventArgs.PropertyName.Equals("CurrentSeriesName"))
                EditMode = _seriesNavigator.CurrentSeriesType == SeriesTypes.AdHoc;

            UpdateUI();
        }

        /// <summary>
        /// Reorders ranges by drag and drop. With [A,B,C,D], dropping A on C moves index 0 to 2,
        /// giving [B,C,A,D]. Dropping D on B moves index 3 to 1+1=2, giving [A,B,D,C]. In both
        /// cases the source lands after the target. A drop with no target range moves the source to
        /// the front.
        /// </summary>
        private void OnGuideDropped(object sender, DropCommandParameter parameter)
        {
            var dropTarget = parameter.DropTarget as System.Windows.Controls.ContentControl;
            var dropTargetParam = parameter.DropTargetParameter as ToothRange;

            var dropSource = parameter.DropSource as System.Windows.Controls.ContentControl;
            var dropSourceParam = parameter.DropSourceParameter as ToothRange;

            if (dropSource == null || dropTarget == null || dropSourceParam == null)
                return;

            var srcIdx = Ranges.IndexOf(dropSourceParam);
            var destIdx = 0;
            if (dropTargetParam != null)
            {
                destIdx = Ranges.IndexOf(dropTargetParam);
                if (srcIdx > destIdx)
                    destIdx = destIdx + 1;
            }

            Ranges.Move(srcIdx, destIdx);
            UpdateUI();
        }

        /// <summary>
        /// Turns the navigator's current series into an editable one. The range collections and the
        /// name and description are read before CurrentSeriesName is cleared. Their items are then
        /// added to whatever CurrentSeries the navigator exposes after the clear. The method does
        /// nothing if the screen is already in edit mode.
        /// </summary>
        private void InvokeEdit()
        {
            if (EditMode) return;
            EditMode = true;
            SavingName = _seriesNavigator.CurrentSeriesName;
            SeriesDescription = _seriesNavigator.CurrentSeriesDescription;
            var primaryTeeth = _seriesNavigator.CurrentSeries.PrimaryTeeth;
            var adultTeeth = _seriesNavigator.CurrentSeries.AdultTeeth;
            _seriesNavigator.CurrentSeriesName = string.Empty;

            foreach (var range in primaryTeeth)
                _seriesNavigator.CurrentSeries.PrimaryTeeth.Add(range);
            foreach (var range in adultTeeth)
                _seriesNavigator.CurrentSeries.AdultTeeth.Add(range);

            UpdateUI();
        }

        private void InvokeDeleteRange(ToothRange range)
        {
            Ranges.Remove(range);
            UpdateUI();
        }

        private void InvokeSave()
        {
            var selected = GetSelectedSeries();
            // Renames only when a saved series is selected and SavingName differs from that
            // series' name.
            var rename = selected != null && !SavingName.Equals(selected.Name);
            Save(rename);
        }

        /// <summary>
        /// Builds a new CustomSeries from SavingName, SeriesDescription and the current ranges.
        /// When rename is true, the selected series is renamed before the new one is saved.
        /// </summary>
        private void Save(bool rename)
        {
            var replacing = GetSelectedSeries();
            var series = new CustomSeries(SavingName, SeriesDescription);
            foreach (var range in _seriesNavigator.CurrentSeries.PrimaryTeeth)
                series.PrimaryTeeth.Add(range);
            foreach (var range in _seriesNavigator.CurrentSeries.AdultTeeth)
                series.AdultTeeth.Add(range);

            if (rename)
                _seriesProvider.ChangeSeriesName(replacing.Name, SavingName);

            _seriesProvider.SaveSeries(series, -1);
            // Makes the saved series current, then rebuilds the options and reselects. If the
            // navigator still reports ad hoc, Create New Series at index 0 is selected. Otherwise
            // the option whose text matches the saved name is selected.
            _seriesNavigator.CurrentSeriesName = series.Name;

            BuildSeriesOptions();
            if (_seriesNavigator.CurrentSeriesType == SeriesTypes.AdHoc)
            {
                SeriesOptions[0].IsSelected = true; // Create New Series
            }
            else
                foreach (var option in SeriesOptions)
                    option.IsSelected = option.DisplayText.Equals(_seriesNavigator.CurrentSeriesName);
            UpdateUI();
            // The text fields are cleared last, after the selection has been restored.
            SeriesDescription = SavingName = string.Empty;
        }

        /// <summary>
        /// A single pick adds a one-tooth range and becomes the anchor. A multi-edit pick removes
        /// the last range and replaces it with a span from the anchor to the picked tooth. The
        /// anchor is not moved in that case, so repeated multi-edits keep reshaping the same span.
        /// </summary>
        private void SeriesModified(object sender, SeriesUpdateArgs args)
        {
            if (!_editable) return;
            var selection = args.Selection;
            if (selection == null) return;
            var ranges = _seriesNavigator.Teeth;

            if (!selection.MultiEdit)
            {
                _lastSeriesDefinitionToothSelection = selection.ToothNumber;
                ranges.Add(new ToothRange(selection.ToothNumber));
            }
            else
            {
                var last = ranges.LastOrDefault();
                // Drops the range added by the previous pick so the span replaces it. This runs
                // even when there is no anchor yet.
                if (last != null) ranges.Remove(last);

                if (_lastSeriesDefinitionToothSelection == 0)
                {
                    _lastSeriesDefinitionToothSelection = selection.ToothNumber;
                    ranges.Add(new ToothRange(selection.ToothNumber));
                }
                else
                {
                    var list = _seriesNavigator.IsPrimary
                        ? Constants.UpperTeethPrimary.Concat(Constants.LowerTeethPrimary)
                        : Constants.UpperTeethAdult.Concat(Constants.LowerTeethAdult);
                    // The smaller number comes first and the two are joined as digits. For
                    // example, anchor 15 and pick 12 give "1215", which is passed to
                    // Teeth.IsToothInRange as 1215 against the primary or adult tooth lists.
                    var range = _lastSeriesDefinitionToothSelection <= selection.ToothNumber
                        ? _lastSeriesDefinitionToothSelection + selection.ToothNumber.ToString()
                        : selection.ToothNumber + _lastSeriesDefinitionToothSelection.ToString();
                    var selected = list.Where(option => Teeth.IsToothInRange(option, Convert.ToInt32(range))).ToList();
                    ranges.Add(new ToothRange(selected));
                }
            }

            UpdateUI();
        }

        private void OnSeriesClick(SeriesViewModel series)
        {
            // Stops if a discard prompt was shown; the prompt's Yes callback completes the switch
            // instead.
            if (HandleUnsavedChanges(series, series.DisplayText))
                return;

            foreach (var option in SeriesOptions)
                option.IsSelected = false;
            series.IsSelected = true;

            // Setting the name raises the navigator handler, which updates EditMode and the UI.
            _seriesNavigator.CurrentSeriesName = series.DisplayText;
        }

        /// <summary>
        /// Clears the clicked option's selection straight away. True means a discard prompt was
        /// shown and the caller must stop; its Yes callback then does the switch to seriesName.
        /// </summary>
        private bool HandleUnsavedChanges(SeriesViewModel series, string seriesName)
        {
            series.IsSelected = false;
            // No prompt unless the screen is in edit mode and SavingName has text, so an empty
            // name lets the switch proceed silently.
            if ((!_editMode) || (SavingName.IsNullOrEmpty())) return false;

            var discardChangesMessage = new YesNoDialogMessage(
                "SwitchSeries",
                Resources.SeriesSelectionViewModel_OnSeriesClick_Discard_Changes,
                Resources.SeriesSelectionViewModel_OnSeriesClick_Unsaved_Changes_will_be_discarded___Continue_,
                dlg =>
                {
                    // Runs only on Yes: it selects the clicked option, switches to seriesName and
                    // clears the text fields.
                    foreach (var option in SeriesOptions)
                        option.IsSelected = false;
                    series.IsSelected = true;
                    _seriesNavigator.CurrentSeriesName = seriesName;
                    SeriesDescription = SavingName = string.Empty;
                }, dlg => { }) {CanRemember = false};
            _dialogMessageService.RaiseMessage(discardChangesMessage);
            return true;
        }

        public override void Cleanup()
        {
            // Detaches the two handlers attached in the constructor.
            _seriesNavigator.PropertyChanged -= SeriesNavigatorOnPropertyChanged;
            _toothSelectionService.SeriesUpdated -= SeriesModified;
            base.Cleanup();
        }
    }
}
