/*
 * Keeps the acquisition film strip as an observable list of media folders: a default folder
 * created first, plus folders named by tooth display text or, while a series other than AdHoc is
 * being captured, by the current date. The constructor subscribes handlers to the session,
 * patient, series navigator and tooth selection services, and those handlers do all the work. New
 * acquisitions go to the head of a folder, tooth selection changes decide which folders are
 * filtered in, expanded and active, and reassigned media moves between folders. The
 * _capturingSeries flag, set by the series handler, changes both where new media goes and which
 * folders expand. A discarded acquisition is removed from the strip and from storage, and an undo
 * pair is pushed to the clipboard service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Castle.Core.Internal;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Services;
using Dental.Acquisition.Camera;
using Dental.Teeth.Utility;
using GalaSoft.MvvmLight.Messaging;

namespace CariVu.ViewModel
{
    public class AcquisitionFilmStripViewModel : CariVuViewModelBase
    {
        readonly IApplicationSessionService _applicationSessionService;
        readonly IClipboardService _clipboardService;
        readonly IMediaStorageService _mediaStorageService;
        readonly IPatientService _patientService;
        readonly ISeriesNavigator _seriesNavigator;
        /// <summary>
        /// Turns tooth numbers into display text for folder names. The constructor builds it with
        /// the negation of the UseFDINotation preference.
        /// </summary>
        readonly ToothNo _toothNo;
        readonly IToothSelectionService _toothSelectionService;
        readonly IVideoSourceService _videoSourceService;
        /// <summary>
        /// Starts true. It is cleared when a video acquisition begins and set again when acquired
        /// media arrives or the presentation media is cleared.
        /// </summary>
        bool _allowClicks = true;
        /// <summary>
        /// True while the series navigator reports a series type other than AdHoc. It changes where
        /// AddMediaToFilmStrip puts new media and how ToothSelectionChange expands folders.
        /// </summary>
        bool _capturingSeries;
        /// <summary>
        /// Cached patient. PatientChanged compares it with the service's current patient, so
        /// notifications that leave the patient the same do not rebuild the strip.
        /// </summary>
        PatientDetails _patientDetails;

        /// <summary>
        /// Initializes a new instance of the AcquisitionFilmStripViewModel class.
        /// </summary>
        public AcquisitionFilmStripViewModel(IMediaStorageService mediaStorageService, IPreferencesService preferences,
                                             IClipboardService clipboardService, ISeriesNavigator seriesNavigator,
                                             IVideoSourceService videoSourceService,
                                             IToothSelectionService toothSelectionService, IPatientService patientService,
                                             IApplicationSessionService applicationSessionService)
        {
            // Injected
            _mediaStorageService = mediaStorageService;
            _clipboardService = clipboardService;
            _videoSourceService = videoSourceService;
            _seriesNavigator = seriesNavigator;
            _seriesNavigator.PropertyChanged += SeriesNavigatorOnPropertyChanged;

            _patientService = patientService;
            _patientService.PropertyChanged += PatientChanged;
            // Caching the starting patient keeps the first unrelated patient notification from
            // clearing the strip.
            _patientDetails = _patientService.CurrentPatient;

            _applicationSessionService = applicationSessionService;
            _applicationSessionService.PropertyChanged += ApplicationSessionServiceOnPropertyChanged;
            _applicationSessionService.AcquireVideoEvent += AcquireVideo;
            _applicationSessionService.TeethReassignedEvent += ApplicationSessionServiceOnTeethReassignedEvent;

            ImageFolders = new ObservableCollection<MediaFolderViewModel>();
            // Must run after ImageFolders is assigned, because it clears that collection and adds
            // the default folder.
            InitializeFilmStrip();

            _applicationSessionService.FolderExpanded += ApplicationSessionServiceOnFolderExpanded;

            var bangLibPreferences = preferences.BangLibPreferences;
            _toothNo = new ToothNo(!bangLibPreferences.UseFDINotation);
            _toothSelectionService = toothSelectionService;
            _toothSelectionService.ActiveToothUpdated += ToothSelectionChange;
        }

        public bool FlippedView => false;
        public ObservableCollection<MediaFolderViewModel> ImageFolders { get; }

        public bool AllowClicks
        {
            get { return _allowClicks; }
            set { Set(ref _allowClicks, value); }
        }

        public string FilmStripItemToolTip => Properties.Resources.AcquisitionFilmStripJalrotra_ToolTip;

        public bool ClearVuOn => false;

        void ApplicationSessionServiceOnFolderExpanded(object sender, EventArgs eventArgs)
        {
            List<MediaFolderViewModel> visibleFolders = ImageFolders.Where(folder => folder.FilterOn).ToList();
            // True only when at least one folder is filtered in and every filtered-in folder is
            // expanded. With two visible folders and one collapsed it gives false, and with no
            // visible folders it also gives false.
            bool folderMode = visibleFolders.Count > 0 && visibleFolders.All(folder => folder.IsExpanded);

            _applicationSessionService.UpdateFolderStatus(this, folderMode);
        }

        void ApplicationSessionServiceOnTeethReassignedEvent(object sender, IEnumerable<IMedia> media)
        {
            // Matching entries are collected into a stack before any removal, so the folder
            // collections can be changed while the loop pops from the stack.
            var reassignedMedia =
                new Stack<FilmStripMedia>(ImageFolders.SelectMany(o => o.Media).Where(o => media.Contains(o.Media)));
            while (reassignedMedia.Any())
            {
                FilmStripMedia image = reassignedMedia.Pop();
                MediaFolderViewModel folder = ImageFolders.FirstOrDefault(o => o.Media.Contains(image));
                folder?.Media.Remove(image);

                // The entry is rebuilt from its media, so it lands in the folder that matches its
                // current tooth number.
                AddModifiedMediaToFilmStrip(image.Media);
            }

            // Clears the active tooth once every reassigned item has been moved.
            _toothSelectionService.ActiveTeeth = 0;
        }

        void AcquireVideo(object sender, Action<IMedia> e)
        {
            // Blocks clicks until the acquired media notification arrives.
            AllowClicks = false;
        }

        void ApplicationSessionServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // update media array on new video acquisition
            if (e.PropertyName.Equals("AcquiredMedia") && _applicationSessionService.AcquiredMedia != null)
            {
                // With no current patient, the new media is not added and AllowClicks stays false.
                if (_patientDetails == null)
                {
                    return;
                }

                AllowClicks = true;
                IMedia mediaAsset = _applicationSessionService.AcquiredMedia.Media;

                AddMediaToFilmStrip(mediaAsset);
            }
            else if (e.PropertyName.Equals("PresentationMedia") && (_applicationSessionService.PresentationMedia == null))
            {
                var visibleFolders = ImageFolders.Where(folder => folder.FilterOn).ToList();

                foreach (MediaFolderViewModel folder in ImageFolders)
                {
                    // Only the first filtered-in folder becomes active. If no folder is filtered
                    // in, every folder becomes inactive.
                    folder.IsActive = !visibleFolders.IsNullOrEmpty() && (folder == visibleFolders.First());
                    foreach (FilmStripMedia media in folder.Media)
                    {
                        media.IsSelected = false;
                    }
                }

                AllowClicks = true;
            }
        }

        void SeriesNavigatorOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (!propertyChangedEventArgs.PropertyName.Equals("CurrentSeriesName"))
            {
                return;
            }

            // Updated before the AdHoc check, so switching back to AdHoc clears the flag.
            _capturingSeries = _seriesNavigator.CurrentSeriesType != SeriesTypes.AdHoc;
            if (!_capturingSeries)
            {
                return;
            }

            // Named with the culture's short date pattern "d". This is the same text
            // ToShortDateString gives, which is how ToothSelectionChange recognizes the series
            // folder.
            string folderName = DateTime.Now.ToString("d");
            var folder = new MediaFolderViewModel(_patientService, _applicationSessionService)
            {
                FolderText = folderName,
                Type =_videoSourceService.ActiveVideoSource?.DeviceType == DeviceTypes.Transillumination ? SydaviaMediaType.Video : SydaviaMediaType.XRay,
                FilterOn = true
            };

            // Leaves the new series folder as the only filtered-in folder, which
            // AddMediaToFilmStrip then fills while a series is being captured.
            foreach (MediaFolderViewModel existingFolder in ImageFolders)
            {
                existingFolder.FilterOn = false;
            }

            folder.MediaFolderEmpty += OnMediaFolderEmptied;

            // Goes in at index 1, just after the default folder that InitializeFilmStrip puts at
            // index 0. An empty list gets the folder appended instead.
            if (ImageFolders.Count > 0)
            {
                ImageFolders.Insert(1, folder);
            }
            else
            {
                ImageFolders.Add(folder);
            }
        }

        void ToothSelectionChange(object sender, ToothChangeArgs e)
        {
            MediaFolderViewModel currentFolder = null;

            // During a series, selections of a nonzero tooth are ignored. Tooth 0 keeps the series
            // folder, which is the filtered-in one, as the expansion target.
            if (_capturingSeries)
            {
                if (e.ToothNumber != 0)
                {
                    return;
                }

                currentFolder = ImageFolders.FirstOrDefault(f => f.FilterOn);
            }

            // An empty name means no tooth is named. The unassigned folder and every non-empty
            // folder are then shown.
            string folderName = string.Empty;
            if (!e.DisplayText.IsNullOrEmpty())
            {
                folderName = e.DisplayText;

                // Only folders other than the unassigned container count as a match, so a tooth
                // folder with this text is created at most once.
                if (ImageFolders.Any(f => !f.IsUnassignedContainer() && f.FolderText.Equals(folderName)) == false)
                {
                    var folder = new MediaFolderViewModel(_patientService, _applicationSessionService)
                    {
                        FolderText = e.DisplayText,
                        FilterOn = true
                    };

                    folder.MediaFolderEmpty += OnMediaFolderEmptied;

                    ImageFolders.Add(folder);
                }
            }

            foreach (MediaFolderViewModel folder in ImageFolders)
            {
                if (folder.IsUnassignedContainer())
                {
                    folder.FilterOn = folderName.IsNullOrEmpty();
                }
                else if (folder.FolderText.Equals(DateTime.Now.ToShortDateString()))
                {
                    folder.FilterOn = false;
                    foreach (FilmStripMedia media in folder.Media)
                    {
                        if ((e.ToothNumber == 0) || Teeth.IsToothInRange(e.ToothNumber, media.Media.ToothNumber))
                        {
                            folder.FilterOn = true;
                            media.FilterOn = true;
                        }
                        else
                        {
                            media.FilterOn = false;
                        }
                    }
                }
                else if (string.IsNullOrEmpty(folderName))
                {
                    // With no tooth named, a folder is shown only if it holds media.
                    folder.FilterOn = folder.Media.Count > 0;
                }
                else
                {
                    // With a tooth named, only the folder whose text matches it is shown.
                    folder.FilterOn = folder.FolderText.Equals(folderName);
                }

                bool isDefaultFolder = string.IsNullOrEmpty(folderName) && folder.IsUnassignedContainer();
                bool isDateMediaFolder = !string.IsNullOrEmpty(folderName) && !folder.IsUnassignedContainer() &&
                                         folder.FolderText.Equals(DateTime.Now.ToShortDateString());
                bool isMediaFolderName = !folder.IsUnassignedContainer() && folder.FolderText.Equals(folderName);
                if (_capturingSeries)
                {
                    // In a series, a folder expands only if it is visible and is either the
                    // default folder with no tooth named or the series folder captured above.
                    folder.IsExpanded = folder.FilterOn && (isDefaultFolder || folder.Equals(currentFolder));
                }
                else
                {
                    // Outside a series, a visible folder also expands when it matches the named
                    // tooth or is today's folder while a tooth is named.
                    folder.IsExpanded = folder.FilterOn && (isDefaultFolder || isMediaFolderName || isDateMediaFolder);
                }
                folder.IsActive = folder.IsExpanded;
                if (folder.IsExpanded)
                {
                    // An expanded folder that holds media while the preview is paused presents its
                    // first entry, the newest, since new media is inserted at index 0. Otherwise
                    // presentation is cleared.
                    if ((folder.Media.Count > 0) && _videoSourceService.IsPreviewPaused)
                    {
                        FilmStripMedia latestImage = folder.Media.FirstOrDefault();
                        latestImage?.ClickCommand?.Execute(latestImage);
                    }
                    else
                    {
                        _applicationSessionService.PresentationMedia = null;
                    }
                }
            }
        }

        void PatientChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reference comparison, so the strip is rebuilt only when a different patient object
            // becomes current.
            if (_patientDetails == _patientService.CurrentPatient)
            {
                return;
            }

            _patientDetails = _patientService.CurrentPatient;
            InitializeFilmStrip();
        }

        void InitializeFilmStrip()
        {
            ImageFolders.Clear();

            // The strip restarts with this single folder, set to XRay, filtered in and active.
            var defaultFolder = new MediaFolderViewModel(_patientService, _applicationSessionService)
            {
                Type = SydaviaMediaType.XRay,
                FilterOn = true,
                IsActive = true
            };
            // Every folder, whether made here or elsewhere, is subscribed so that emptying it can
            // hide it.
            defaultFolder.MediaFolderEmpty += OnMediaFolderEmptied;

            ImageFolders.Add(defaultFolder);
        }

        void OnMediaFolderEmptied(object sender, EventArgs eventArgs)
        {
            int currentFolderCount = ImageFolders.Count(o => o.FilterOn);
            var mediaFolder = (MediaFolderViewModel)sender;
            // Nothing changes when this is the unassigned container or when at most one folder is
            // visible. For example, with two visible folders, the one that empties is collapsed
            // and hidden.
            if ((currentFolderCount <= 1) || mediaFolder.IsUnassignedContainer())
            {
                return;
            }

            mediaFolder.IsExpanded = false;
            mediaFolder.FilterOn = false;
        }

        public virtual void DiscardMedia(IMediaAcquisition media)
        {
            // Finds the first folder that holds an entry whose media equals the acquisition.
            MediaFolderViewModel folder = ImageFolders.SelectMany(
                                                               f => f.Media.Where(image => image.Media.Equals(media)),
                                                               (f, image) => f)
                                                      .FirstOrDefault();

            if (folder != null)
            {
                FilmStripMedia imageViewModel = folder.Media.FirstOrDefault(o => o.Media.Equals(media));
                folder.Media.Remove(imageViewModel);
                var acquisition = imageViewModel?.Media as IMediaAcquisition;
                if (acquisition != null)
                {
                    // Unsubscribing stops a later Discarded event from this acquisition from
                    // calling back into this method.
                    acquisition.Discarded -= MediaDiscarded;
                }
            }

            // Runs even when no folder held the media, and uses the cached patient's ExternalId.
            _mediaStorageService.RemoveMedia(_patientDetails.ExternalId, media);
        }

        #region Helper methods

        void AddMediaToFilmStrip(IMedia media)
        {
            // Tooth 0 becomes the text "0". Any other tooth number is converted for display and
            // used to match folder names.
            string localToothNo = media.ToothNumber == 0 ? "0" : _toothNo.ToothToCountry(media.ToothNumber);
            var filmStripMedia = new NewFilmStripMedia(media,
                                                       _toothSelectionService,
                                                       _patientService,
                                                       _applicationSessionService,
                                                       localToothNo,
                                                       (_seriesNavigator.CurrentSeriesType != SeriesTypes.AdHoc) && !localToothNo.Equals("0"));
            var acquisition = media as IMediaAcquisition;
            if (acquisition != null)
            {
                // Lets a discard raised by the acquisition itself remove it from the strip through
                // MediaDiscarded.
                acquisition.Discarded += MediaDiscarded;
            }

            if (!_capturingSeries)
            {
                MediaFolderViewModel currentFolder =
                    ImageFolders.FirstOrDefault(f => !f.IsUnassignedContainer() && f.FolderText.Equals(localToothNo));
                // First throws when no folder is filtered in, so at least one folder must be
                // visible here.
                MediaFolderViewModel curFolder = ImageFolders.First(f => f.FilterOn);
                if ((currentFolder == null) && (media.ToothNumber == 0))
                {
                    // Media with no tooth falls back to the single unassigned container when no
                    // folder is named "0".
                    currentFolder = ImageFolders.Single(o => o.IsUnassignedContainer());
                }

                if (currentFolder == null)
                {
                    // Media with an assigned tooth and no matching folder is not added to the
                    // strip.
                    return;
                }

                // Inserted at index 0 so the newest item comes first. The message token is the
                // strip item's runtime type name.
                currentFolder.Media.Insert(0, filmStripMedia);
                var message = new NotificationMessage<IMedia>(this, filmStripMedia.Media, string.Empty);
                MessengerInstance.Send(message, filmStripMedia.GetType().ToString());

                if (!currentFolder.Equals(curFolder))
                {
                    // if theres only one tooth media source, switch to it
                    int visibleFolderCount = ImageFolders.Count(o => o.FilterOn);
                    // Switches the tooth selection to this media's tooth only when exactly one
                    // folder is visible and it is not the unassigned container.
                    if ((visibleFolderCount == 1) && !curFolder.IsUnassignedContainer())
                    {
                        _toothSelectionService.DisplayText = _toothNo.ToothToCountry(media.ToothNumber);
                        _toothSelectionService.ActiveTeeth = media.ToothNumber;
                    }
                }

                currentFolder.IsExpanded = true;
                currentFolder.FilterOn = true;
            }
            else
            {
                // During a series, new media goes into the first filtered-in folder, which is the
                // series folder made visible when the series began.
                MediaFolderViewModel folder = ImageFolders.First(f => f.FilterOn);
                folder.Media.Insert(0, filmStripMedia);
                var message = new NotificationMessage<IMedia>(this, filmStripMedia.Media, string.Empty);
                MessengerInstance.Send(message, filmStripMedia.GetType().ToString());

                folder.IsExpanded = true;
                folder.FilterOn = true;
            }
        }

        void MediaDiscarded(object sender, EventArgs e)
        {
            var media = sender as IMediaAcquisition;
            // Any sender other than an acquisition is ignored.
            if (media == null)
            {
                return;
            }

            // discard media
            DiscardMedia(media);

            // on Pop, discard media and restore to file system
            _clipboardService.Push(() => DiscardMedia(media),
                                   () =>
                                   {
                                       // The undo action restores the media to storage and re-adds
                                       // it, and AddMediaToFilmStrip subscribes it to Discarded
                                       // again.
                                       _mediaStorageService.RestoreMedia(_patientDetails.ExternalId, media);
                                       AddMediaToFilmStrip(media);
                                   });
        }

        void AddModifiedMediaToFilmStrip(IMedia media)
        {
            // Unlike AddMediaToFilmStrip, this method appends at the end, sends no message, adds
            // no Discarded subscription, and creates the tooth folder when none exists.
            string localToothNo = media.ToothNumber == 0 ? "0" : _toothNo.ToothToCountry(media.ToothNumber);
            var filmStripMedia = new NewFilmStripMedia(media,
                                                       _toothSelectionService,
                                                       _patientService,
                                                       _applicationSessionService,
                                                       localToothNo,
                                                       false);

            MediaFolderViewModel folder = ImageFolders.FirstOrDefault(o => localToothNo.Equals(o.FolderText));
            if (folder == null)
            {
                // A folder created here is not filtered in, so it stays hidden until a tooth
                // selection shows it.
                folder = new MediaFolderViewModel(_patientService, _applicationSessionService)
                {
                    FolderText = localToothNo
                };
                folder.MediaFolderEmpty += OnMediaFolderEmptied;
                ImageFolders.Add(folder);
            }

            folder.Media.Add(filmStripMedia);
        }

        public override void Cleanup()
        {
            // Detaches the handlers attached in the constructor before base cleanup runs.
            _seriesNavigator.PropertyChanged -= SeriesNavigatorOnPropertyChanged;

            _toothSelectionService.ActiveToothUpdated -= ToothSelectionChange;
            _patientService.PropertyChanged -= PatientChanged;
            _applicationSessionService.PropertyChanged -= ApplicationSessionServiceOnPropertyChanged;
            _applicationSessionService.AcquireVideoEvent -= AcquireVideo;
            _applicationSessionService.FolderExpanded -= ApplicationSessionServiceOnFolderExpanded;

            base.Cleanup();
        }
        #endregion
    }
}
