/*
 * Drives a page where captured images are assigned to teeth by dragging them onto a tooth chart or
 * by clicking teeth. Populate loads the images into one folder; each assignment removes an image
 * from its folder, sets its tooth number, and re-adds it wrapped as new film-strip media in a
 * folder keyed by the displayed tooth number, creating that folder on demand. Folders that report
 * themselves empty are dropped from ImageFolders. The selected image drives which teeth the chart
 * highlights. Apply or cancel runs an action over every image in non-unassigned folders, hands
 * those with a tooth number above zero to the session service, clears all state and navigates
 * back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CariVu.Behaviors.DragDrop;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
    public class ToothAssignmentPageViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly IMediaStorageService _mediaStorageService;
        private readonly INavigationService _navigationService;
        private readonly IPatientService _patientService;
        private readonly IToothSelectionService _toothSelectionService;
        private ICommand _imageDropCommand;
        private ObservableCollection<MediaFolder> _imageFolders;
        private ICommand _pageLoadedCommand;
        private FilmStripMedia _selectedAssignmentMedia;
        private ICommand _toothAssignmentCanceledCommand;
        private ICommand _toothAssignmentCompletedCommand;
        /// <summary>
        /// Built with the negation of UseFDINotation and used only to turn a tooth number into the
        /// folder label.
        /// </summary>
        private readonly Dental.Teeth.Utility.ToothNo _toothNo;
        /// <summary>
        /// Tooth number of the last single click; a following multi-click prefixes its digits with
        /// this value.
        /// </summary>
        private int _firstSelection = 0;
        private ICommand _toothAssignmentKeyShortcutCommand;
        private ICommand _toothChartClickedCommand;
        private ICommand _toothChartMultiClickCommand;

        public ToothAssignmentPageViewModel(
            INavigationService navigationService,
            IPreferencesService preferences,
            IMediaStorageService mediaStorageService,
            IPatientService patientService,
            IApplicationSessionService applicationSessionService,
            IToothSelectionService toothSelectionService
        )
        {
            _toothSelectionService = toothSelectionService;
            _navigationService = navigationService;
            _mediaStorageService = mediaStorageService;
            _patientService = patientService;
            _applicationSessionService = applicationSessionService;
            ImageFolders = new ObservableCollection<MediaFolder>();
            var bangLibPreferences = preferences.BangLibPreferences;
            _toothNo = new Dental.Teeth.Utility.ToothNo(!bangLibPreferences.UseFDINotation);
        }

        private string PatientId { get; set; }

        public ObservableCollection<MediaFolder> ImageFolders
        {
            get => _imageFolders;
            set => Set(ref _imageFolders, value);
        }

        public FilmStripMedia SelectedAssignmentMedia
        {
            get => _selectedAssignmentMedia;
            set
            {
                // Moving the selection to an image highlights that image's tooth on the chart;
                // setting null leaves the highlight unchanged.
                Set(ref _selectedAssignmentMedia, value);
                if (value != null)
                    UpdateSelection(_selectedAssignmentMedia.Media.ToothNumber);
            }
        }

        public ICommand ImageDroppedCommand => _imageDropCommand ?? (_imageDropCommand = new DropCommand(ImageDropped));

        public ICommand ToothAssignmentCompletedCommand
        {
            // Enabled as soon as any folder is not the unassigned one, so images may still be
            // unassigned when applying.
            get { return _toothAssignmentCompletedCommand ?? (_toothAssignmentCompletedCommand = new RelayCommand(() => { EndAssignmentSession(ApplyAction); }, ToothAssignmentCanApply)); }
        }

        public ICommand ToothAssignmentCanceledCommand
        {
            get { return _toothAssignmentCanceledCommand ?? (_toothAssignmentCanceledCommand = new RelayCommand(() => { EndAssignmentSession(CancelAction); })); }
        }

        public ICommand ToothAssignmentKeyShortcutCommand
        {
            // Enabled only once no unassigned folder remains.
            get { return _toothAssignmentKeyShortcutCommand ?? (_toothAssignmentKeyShortcutCommand = new RelayCommand(() => { EndAssignmentSession(ApplyAction); }, ToothAssignmentCompleted)); }
        }

        public ICommand ToothChartClickedCommand
        {
            get { return _toothChartClickedCommand ?? (_toothChartClickedCommand = new RelayCommand<int>(ToothChartClickedAction)); }
        }

        public ICommand ToothChartMultiClickCommand
        {
            get { return _toothChartMultiClickCommand ?? (_toothChartMultiClickCommand = new RelayCommand<int>(ToothChartMultiClickedAction)); }
        }

        public ICommand PageLoadedCommand
        {
            get { return _pageLoadedCommand ?? (_pageLoadedCommand = new RelayCommand(SelectFirstUnassignedMedia)); }
        }

        internal void Populate(string id, IEnumerable<FilmStripMedia> stills)
        {
            // Replaces the collection instead of clearing it, so folders from an earlier call are
            // no longer shown.
            ImageFolders = new ObservableCollection<MediaFolder>();
            var folder = new MediaFolder(stills, null);
            // Empty folders are removed from ImageFolders by OnMediaFolderEmptied.
            folder.MediaFolderEmpty += OnMediaFolderEmptied;
            ImageFolders.Add(folder);
            PatientId = id;
        }


        private void ImageDropped(object sender, DropCommandParameter parameter)
        {
            var filmStripMedia = parameter.DropSourceParameter as FilmStripMedia;
            var toothModel = parameter.DropTargetParameter as ToothViewModel;
            // Drops whose source is not a film-strip image or whose target is not a tooth are
            // ignored.
            if (filmStripMedia == null || toothModel == null)
                return;
            RemoveFilmStripMedia(filmStripMedia);
            filmStripMedia.Media.ToothNumber = toothModel.ToothNumber;
            AddModifiedMediaToFilmStrip(filmStripMedia.Media);
            UpdateSelection(toothModel.ToothNumber);
            // After a drop the selection moves on to the next unassigned image, replacing the one
            // just set by AddModifiedMediaToFilmStrip; with none left it becomes null.
            SelectFirstUnassignedMedia();
        }

        private void RemoveFilmStripMedia(FilmStripMedia media)
        {
            ImageFolders.FirstOrDefault(o => o.IsUnassigned)?.Media.Remove(media);
            foreach (MediaFolder mediaFolder in ImageFolders)
                if (mediaFolder.Media != null && mediaFolder.Media.Contains(media))
                {
                    mediaFolder.Media.Remove(media);
                    break;
                }
        }

        private void AddModifiedMediaToFilmStrip(IMedia media)
        {
            // Tooth number 0 keeps the label "0"; any other number is converted by ToothToCountry,
            // and that string is both the folder key and the media label.
            var toothNumber = media.ToothNumber == 0 ? "0" : _toothNo.ToothToCountry(media.ToothNumber);
            var stillMedia = new NewFilmStripMedia(media, _toothSelectionService, _patientService, _applicationSessionService, toothNumber, false);
            // Folders are matched by FolderText, so two tooth numbers mapping to the same label
            // share one folder.
            var bucket = ImageFolders.FirstOrDefault(o => toothNumber.Equals(o.FolderText));

            if (bucket == null)
            {
                bucket = new MediaFolder(toothNumber);
                bucket.MediaFolderEmpty += OnMediaFolderEmptied;
                ImageFolders.Add(bucket);
            }
            bucket.Media.Add(stillMedia);
            // The newly created wrapper becomes the selection, so a following chart click
            // reassigns this same image.
            SelectedAssignmentMedia = stillMedia;
        }

        private void OnMediaFolderEmptied(object sender, EventArgs e)
        {
            var mediaFolder = sender as MediaFolder;
            if (!(mediaFolder is null))
                ImageFolders.Remove(mediaFolder);
        }

        private bool ToothAssignmentCanApply()
        {
            // Bound as the CanExecute of the apply command.
            return ImageFolders.Any(o => !o.IsUnassigned);
        }

        private bool ToothAssignmentCompleted()
        {
            return !ImageFolders.Any(o => o.IsUnassigned);
        }

        private void ApplyAction(string patientId, IMedia media)
        {
            // Persists the new tooth number against the page's PatientId.
            _mediaStorageService.UpdateToothNumber(PatientId, media);
        }

        private void CancelAction(string patientId, IMedia media)
        {
            // Cancelling resets the tooth number to zero, so none of the images pass the filter
            // before ReassignTeeth.
            media.ToothNumber = 0;
        }

        private void EndAssignmentSession(Action<string, IMedia> applyMethod)
        {
            // Collected into a list first so the actions run on a snapshot before ImageFolders is
            // cleared.
            var toothMedias = ImageFolders.Where(o => !o.IsUnassigned)
                .SelectMany(o => o.Media)
                .Select(o => o.Media)
                .ToList();
            foreach (var toothMedia in toothMedias)
                applyMethod(PatientId, toothMedia);

            // Only images that still carry a tooth number after the action are reassigned in the
            // session.
            var cariVuMedias = toothMedias.Where(o => o.ToothNumber > 0);
            _applicationSessionService.ReassignTeeth(cariVuMedias);

            PatientId = null;
            ImageFolders.Clear();
            // Zero clears the chart highlight before leaving the page.
            UpdateSelection(0);
            _navigationService.GoBack();
        }

        private void ToothChartMultiClickedAction(int fdiToothNumber)
        {
            // With a prior single click of 14 and a multi-click on 16, the string "1416" becomes
            // tooth number 1416; with no prior click, or when the selected image is of type
            // CariVu, the clicked number 16 is used alone.
            var toothNumber = _firstSelection == 0 || SelectedAssignmentMedia?.Media.Type == SydaviaMediaType.CariVu
                ? fdiToothNumber.ToString()
                : _firstSelection + fdiToothNumber.ToString();
            HandleClick(Convert.ToInt32(toothNumber));
        }

        private void ToothChartClickedAction(int fdiToothNumber)
        {
            _firstSelection = fdiToothNumber;
            HandleClick(fdiToothNumber);
        }

        private void HandleClick(int fdiToothNumber)
        {
            // Falls back to the first unassigned image; with nothing left to assign the click has
            // no effect.
            if (SelectedAssignmentMedia == null)
                SelectFirstUnassignedMedia();
            if (SelectedAssignmentMedia == null)
                return;
            var media = SelectedAssignmentMedia.Media;
            RemoveFilmStripMedia(SelectedAssignmentMedia);
            media.ToothNumber = fdiToothNumber;
            AddModifiedMediaToFilmStrip(media);
            UpdateSelection(fdiToothNumber);
        }

        private void UpdateSelection(int fdiToothNumber)
        {
            // Returns quietly when the tooth chart has not been created yet.
            if (ViewModelLocator.ToothMap?.Teeth == null) return;
            foreach (var toothViewModel in ViewModelLocator.ToothMap?.Teeth)
                toothViewModel.IsSelected = Dental.Teeth.Utility.Teeth.IsToothInRange(toothViewModel.ToothNumber,
                    fdiToothNumber);
        }

        private void SelectFirstUnassignedMedia()
        {
            // Picks the first image of the first unassigned folder, or null when there is none.
            SelectedAssignmentMedia =
                ImageFolders.FirstOrDefault(o => o.IsUnassigned)?.Media?.FirstOrDefault();
        }
    }
}
