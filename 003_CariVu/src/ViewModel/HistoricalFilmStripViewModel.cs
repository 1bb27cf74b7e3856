/*
 * Builds a film strip of the current patient's past images for one tooth. It groups the images
 * into folders by acquisition day and media type, and shows or hides the folders according to the
 * session's history filter. A tooth change rebuilds the folders and clicks the first image of the
 * first visible folder. A comparison-image request selects that image's tooth and clicks the
 * matching media entry. The handlers share the current patient and the five filter flags that
 * FilterImages reads, and Cleanup must run to detach all seven handlers the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CariVu.BangLib;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Properties;
using CariVu.Services;

using Castle.Core.Internal;

using Dental.Teeth.Utility;

namespace CariVu.ViewModel
{
    public class HistoricalFilmStripViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private readonly IPatientService _patientService;
        private readonly IPreferencesService _preferences;
        /// <summary>
        /// Built from the inverse of the FDI preference, which is read only here, so a later change
        /// of that preference does not alter how DisplayImage formats tooth text.
        /// </summary>
        private readonly ToothNo _toothNo;
        private readonly IToothSelectionService _toothSelectionService;

        private bool _applyHorizontalFlip;
        private bool _applyMirror;
        private bool _clearVuOn;
        private PatientDetails _patient;
        /// <summary>
        /// All five flags start true, so every folder type stays visible until the session's
        /// HistoryFilter first changes.
        /// </summary>
        private bool _showAllImages = true;
        private bool _showCariVu = true;
        private bool _showEOPhoto = true;
        private bool _showPhoto = true;
        private bool _showXRay = true;

        public HistoricalFilmStripViewModel(IPreferencesService preferences, IToothSelectionService toothSelectionService, 
                                            IPatientService patientService, IApplicationSessionService applicationSessionService)
        {
            _preferences = preferences;
            ImageFolders = new SmartObservableCollection<VirtualizingMediaFolderViewModel>();
            // Read once at construction; the property has no setter, so later preference changes
            // are not reflected.
            FlippedView = preferences.BangLibPreferences.FlippedView;
            _toothNo = new ToothNo(!preferences.BangLibPreferences.UseFDINotation);
            _patientService = patientService;
            _patientService.PropertyChanged += PatientServiceOnPatientChanged;
            _patientService.ComparisonImageChangeEvent += OnNewCompareRequestReceived;
            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;
            _applicationSessionService.DisplayHistoricalImagesEvent += ApplicationSessionServiceOnDisplayHistoricalImagesEvent;
            _applicationSessionService.FolderExpanded += ApplicationSessionServiceOnFolderExpanded;
            _preferences = preferences;
            _preferences.ModulePreferences.PropertyChanged += ModulePreferencesOnPropertyChanged;
            _toothSelectionService = toothSelectionService;
            _toothSelectionService.ActiveToothUpdated += ToothChanged;
            // The handlers are already attached by this point, so the initial display of the
            // patient's comparison image runs with every subscription in place.
            _patient = _patientService.CurrentPatient;
            DisplayImage(_patient.ComparisonImageId);
            ClearVuOn = _preferences.ModulePreferences.UseClearVu;
        }

        public bool FlippedView { get; }

        public bool ClearVuOn
        {
            get => _clearVuOn;
            set => Set(ref _clearVuOn, value);
        }

        public SmartObservableCollection<VirtualizingMediaFolderViewModel> ImageFolders { get; }

        private void ApplicationSessionServiceOnFolderExpanded(object sender, EventArgs eventArgs)
        {
            // If no folder currently passes the filter, All returns true, and the session is told
            // that every displayed folder is expanded.
            var allDisplayedFoldersExpanded = ImageFolders.Where(folder => folder.FilterOn).All(folder => folder.IsExpanded);

            _applicationSessionService.UpdateFolderStatus(this, allDisplayedFoldersExpanded);
        }

        private void ApplicationSessionServiceOnDisplayHistoricalImagesEvent(object sender,
                                                                             ToothViewModel toothViewModel)
        {
            ShowHistoricalImages(toothViewModel.ToothNumber);
        }

        private void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other session properties are ignored; nameof yields the plain name "HistoryFilter",
            // which is what the comparison needs.
            if (!e.PropertyName.Equals(nameof(_applicationSessionService.HistoryFilter)))
                return;

            _showAllImages = _applicationSessionService.HistoryFilter.ShowAll;
            _showCariVu = _applicationSessionService.HistoryFilter.CarivuOn;
            _showPhoto = _applicationSessionService.HistoryFilter.PhotoOn;
            _showEOPhoto = _applicationSessionService.HistoryFilter.EOPhotoOn;
            _showXRay = _applicationSessionService.HistoryFilter.XRayOn;

            FilterImages();
        }

        private void ModulePreferencesOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("UseClearVu"))
            {
                ClearVuOn = _preferences.ModulePreferences.UseClearVu;
            }
        }

        private void OnNewCompareRequestReceived(object sender, string id)
        {
            if (string.IsNullOrEmpty(id))
                return;

            DisplayImage(id);
        }

        /// <summary>
        /// Finds the patient's image by ReferenceId, moves the tooth selection to that image's
        /// tooth, and then clicks its entry in the folders. Nothing happens for an empty id, a null
        /// patient or an id with no matching image.
        /// </summary>
        private void DisplayImage(string imageId)
        {
            if (string.IsNullOrEmpty(imageId))
                return;

            var image = _patient?.Images.FirstOrDefault(o => imageId.Equals(o.ReferenceId));

            if (image == null)
                return;

            // An image with a ToothNumber of zero or below leaves the tooth selection unchanged,
            // but the folders are still searched for it.
            if (image.ToothNumber > 0)
            {
                int high;
                int low;
                // Only the high part returned by SplitTeeth drives the selection and its display
                // text; the low part is discarded.
                Teeth.SplitTeeth(image.ToothNumber, out high, out low);
                _toothSelectionService.DisplayText = _toothNo.ToothToCountry(high);
                _toothSelectionService.ActiveTeeth = high;
            }

            foreach (var toothFolder in ImageFolders)
            {
                toothFolder.Initialize();
            }

            // The folders are searched in order and the first match is clicked; when nothing
            // matches, no click happens.
            var imageToClick = ImageFolders.SelectMany(o => o.Media).FirstOrDefault(o => o.Media.Equals(image));
            imageToClick?.ClickCommand.Execute(imageToClick);
        }

        private void PatientServiceOnPatientChanged(object sender, PropertyChangedEventArgs e)
        {
            // This runs for any property change on the patient service, not only for a change of
            // CurrentPatient.
            _patient = _patientService.CurrentPatient;
            DisplayImage(_patient?.ComparisonImageId);
            ClearVuOn = _preferences.ModulePreferences.UseClearVu;
        }

        private void ToothChanged(object sender, ToothChangeArgs args)
        {
            ShowHistoricalImages(args.ToothNumber);
        }

        /// <summary>
        /// A tooth of zero or below clears both the folders and the session's comparison image.
        /// Otherwise the folders are rebuilt, and the first media entry of the first visible folder
        /// is clicked.
        /// </summary>
        private void ShowHistoricalImages(Int32 tooth)
        {
            if (tooth <= 0)
            {
                ImageFolders.Clear();
                _applicationSessionService.ComparisonImage = null;
                return;
            }

            RetrieveToothHistory(tooth);

            if (ImageFolders.Count <= 0)
            {
                _applicationSessionService.ComparisonImage = null;
                return;
            }

            // If folders exist but none passes the filter, nothing is clicked and ComparisonImage
            // keeps its previous value.
            var folderToInitialize = ImageFolders.Where(folder => folder.FilterOn).FirstOrDefault();
            folderToInitialize?.Initialize();

            var imageToClick = folderToInitialize?.Media.FirstOrDefault();
            imageToClick?.ClickCommand.Execute(imageToClick);
        }

        private void RetrieveToothHistory(Int32 num)
        {
            var toothHistory = GetToothHistory(num);

            // GetToothHistory is a lazy iterator, so it is materialized once here rather than
            // re-run for every date and type below.
            var mediaList = toothHistory as IMedia[] ?? toothHistory.ToArray();

            if (!mediaList.Any())
            {
                ImageFolders.Clear();
                return;
            }

            // Days are compared as culture-formatted short-date strings, so images taken at 09:00
            // and 15:00 on the same day share one folder date. Distinct keeps first-occurrence
            // order, which sets the folder order.
            var dates = mediaList.Select(entry => entry.AcquisitionDateTime.ToShortDateString()).Distinct().ToList();

            var types = mediaList.Select(entry => entry.Type).Distinct().ToList();

            var viewModels = new List<VirtualizingMediaFolderViewModel>();

            foreach (var date in dates)
            {
                var listOfSelectedImages = mediaList
                    .Where(carivuImage => carivuImage != null && carivuImage.AcquisitionDateTime.ToShortDateString().Equals(date))
                    .Select(o => new HistoricFilmStripMedia(o, _applicationSessionService)).ToList();

                foreach (var type in types)
                {
                    var selectedByType = listOfSelectedImages.Where(o => o.Media != null && o.Media.Type.Equals(type)).ToList();

                    // Date and type pairs with no images produce no folder. For example, two days
                    // and three types give at most six folders, and fewer if a type is missing on
                    // a day.
                    if (!selectedByType.Any())
                        continue;

                    var newFolder = new VirtualizingMediaFolderViewModel(_patientService, _applicationSessionService)
                    {
                        Type = type,
                        FolderText = date,
                        ToothNum = num,
                        MediaList = selectedByType,
                        UseFDINotation = _preferences.BangLibPreferences.UseFDINotation
                    };

                    viewModels.Add(newFolder);
                }
            }

            // When no folder is built, ImageFolders keeps its previous content rather than being
            // replaced.
            if(!viewModels.IsNullOrEmpty())
                ImageFolders.Populate(viewModels);

            FilterImages();
            
            // The count includes folders hidden by the filter, so a lone folder is expanded even
            // when FilterImages has just hidden it.
            if (ImageFolders.Count == 1)
                ImageFolders.First().IsExpanded = true;
        }

        /// <summary>
        /// Lazy, and empty when there is no patient. An image matches when Teeth.IsToothInRange
        /// accepts the requested tooth against the image's ToothNumber.
        /// </summary>
        private IEnumerable<IMedia> GetToothHistory(Int32 toothNumber)
        {
            if (_patient == null)
                yield break;

            foreach (var media in _patient.Images)
            {
                if (Teeth.IsToothInRange(toothNumber, media.ToothNumber))
                    yield return media;
            }
        }

        /// <summary>
        /// The first pass sets each folder's visibility by type. Unless ShowAll is set, a second
        /// pass then narrows the visible folders to a single date.
        /// </summary>
        private void FilterImages()
        {
            if(!ImageFolders.Any())
                return;

            foreach (var newFolder in ImageFolders)
            {
                // A folder whose type is not CariVu, XRay or Photo is always hidden. A photo folder
                // shows while one of its photos passes the intra- or extra-oral photo filter.
                newFolder.FilterOn = (((newFolder.Type == SydaviaMediaType.CariVu) && _showCariVu)
                                       || ((newFolder.Type == SydaviaMediaType.XRay) && _showXRay)
                                       || ((newFolder.Type == SydaviaMediaType.Photo) && newFolder.MediaList.Any(o => o.Media.AcquisitionLocation == AcquisitionLocation.ExtraOral ? _showEOPhoto : _showPhoto)));
            }

            // With ShowAll set, the type flags alone decide visibility.
            if (_showAllImages)
                return;

            var selectedFolder = ImageFolders.FirstOrDefault(f => f.FilterOn);

            if (selectedFolder == null)
                return;

            var selectedFolderName = selectedFolder.FolderText;
            var compareFolderName = selectedFolder.FolderText;

            // Because selectedFolderName is always set to the current folder's text, a visible
            // folder stays visible exactly when its FolderText equals the first visible folder's.
            // For example, visible dates A, A, B, A give true, true, false, true.
            foreach (var newFolder in ImageFolders.Where(f => f.FilterOn))
            {
                if (!selectedFolderName.Equals(newFolder.FolderText))
                {
                    selectedFolderName = newFolder.FolderText;
                }

                newFolder.FilterOn = (selectedFolderName.Equals(compareFolderName));
            }
        }

        /// <summary>
        /// Without these detachments, the services would keep referencing this instance and keep
        /// invoking its handlers after disposal.
        /// </summary>
        public override void Cleanup()
        {
            _preferences.ModulePreferences.PropertyChanged -= ModulePreferencesOnPropertyChanged;
            _toothSelectionService.ActiveToothUpdated -= ToothChanged;
            _patientService.PropertyChanged -= PatientServiceOnPatientChanged;
            _patientService.ComparisonImageChangeEvent -= OnNewCompareRequestReceived;
            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
            _applicationSessionService.DisplayHistoricalImagesEvent -= ApplicationSessionServiceOnDisplayHistoricalImagesEvent;
            _applicationSessionService.FolderExpanded -= ApplicationSessionServiceOnFolderExpanded;
            
            base.Cleanup();
        }
    }
}
