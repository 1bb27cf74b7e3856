/*
 * Holds shared UI session state and relays requests between views. ApplicationSessionService has
 * settable properties that raise PropertyChanged only when the stored value actually changes. Its
 * methods just forward their arguments to matching events, so a caller can request video
 * acquisition, a still capture or folder expansion without knowing who handles it. Every method
 * does nothing when no handler is subscribed. AcquiredMedia pairs media with a flag for whether to
 * present it, and VideoCommand pairs a video action with a callback for when playback stops.
 */
namespace CariVu.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Annotations;
    using Model.Media;
    using ViewModel;

    public class AcquiredMedia
    {
        public AcquiredMedia(IMedia media, bool presentMedia = true)
        {
            Media = media;
            // presentMedia defaults to true, so media is presented unless the caller passes false.
            PresentMedia = presentMedia;
        }

        public IMedia Media { get; }

        public bool PresentMedia { get; }
    }

    public class VideoCommand
    {
        public VideoControlAction Action { get; set; }

        /// <summary>
        /// SendVideoCommand passes this to VideoCommandEvent handlers; this class never invokes it.
        /// </summary>
        public Action PlayBackStopped { get; set; }
    }

    public class ApplicationSessionService : IApplicationSessionService, INotifyPropertyChanged
    {
        private AcquiredMedia _acquiredMedia;
        private bool _acquireMode;
        private IStillImage _comparisonImage;
        private IMedia _presentationMedia;
        private ToothHistoryFilter _historyFilter;
        private bool _showingSettings;
        private bool _displayOverlay;
        private bool _videoMode;
        private bool _expand;
        private bool _allowMultiSelect;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool AllowMultiSelect
        {
            get { return _allowMultiSelect; }
            set
            {
                // The equality guard means assigning the current value raises no notification.
                if (value == _allowMultiSelect) return;
                _allowMultiSelect = value;
                OnPropertyChanged();
            }
        }

        public bool AcquireMode
        {
            get { return _acquireMode; }
            set
            {
                if (_acquireMode == value) return;
                _acquireMode = value;
                OnPropertyChanged();
            }
        }

        public bool VideoMode
        {
            get { return _videoMode; }
            set
            {
                if (_videoMode == value) return;
                _videoMode = value;
                OnPropertyChanged();
            }
        }

        public bool DisplayOverlay
        {
            get { return _displayOverlay; }
            set
            {
                if (_displayOverlay == value) return;
                _displayOverlay = value;
                OnPropertyChanged();
            }
        }

        public bool ShowingSettings
        {
            get { return _showingSettings; }
            set
            {
                if (_showingSettings == value) return;
                _showingSettings = value;
                OnPropertyChanged();
            }
        }

        public ToothHistoryFilter HistoryFilter
        {
            get { return _historyFilter; }
            set
            {
                // ToothHistoryFilter is a class with no equality operator, so this comparison is
                // by reference. Changing a field on the current filter raises nothing; only
                // assigning a different instance notifies.
                if (_historyFilter == value) return;
                _historyFilter = value;
                OnPropertyChanged();
            }
        }

        public AcquiredMedia AcquiredMedia
        {
            get { return _acquiredMedia; }
            set
            {
                // This is also a reference comparison, so a new AcquiredMedia wrapping the same
                // media still raises a notification.
                if (_acquiredMedia == value)
                    return;

                _acquiredMedia = value;
                OnPropertyChanged();
            }
        }

        public IStillImage ComparisonImage
        {
            get { return _comparisonImage; }
            set
            {
                if (_comparisonImage == value) return;
                _comparisonImage = value;
                OnPropertyChanged();
            }
        }

        public IMedia PresentationMedia
        {
            get { return _presentationMedia; }
            set
            {
                if (_presentationMedia == value) return;
                _presentationMedia = value;
                OnPropertyChanged();
            }
        }

        public void AcquireVideo(Action<IMedia> callback)
        {
            // The callback becomes the event argument for the handler to call with the acquired
            // media; with no subscriber it is never called.
            AcquireVideoEvent?.Invoke(this, callback);
        }

        public void PullStill()
        {
            PullStillEvent?.Invoke(this, null);
        }

        public void CompleteVideoAcquire()
        {
            CompleteVideoAcquireEvent?.Invoke(this, null);
        }

        public void CancelChangePatient()
        {
            CancelChangePatientEvent?.Invoke(this, null);
        }

        public void DisplayHistoricalImages(ToothViewModel tooth)
        {
            DisplayHistoricalImagesEvent?.Invoke(this, tooth);
        }

        public void SendVideoCommand(VideoControlAction action, Action callback)
        {
            // The action and the stop callback travel together in one VideoCommand for the
            // handler.
            VideoCommandEvent?.Invoke(this, new VideoCommand {Action = action, PlayBackStopped = callback});
        }

        public void ReassignTeeth(IEnumerable<IMedia> Media)
        {
            TeethReassignedEvent?.Invoke(this, Media);
        }

        public void ExpandFolder()
        {
            FolderExpanded?.Invoke(this, null);
        }

        public void ExpandAll()
        {
            ExpandAllFolders?.Invoke(this, null);
        }

        public void CollapseAll()
        {
            CollapseAllFolders?.Invoke(this, null);
        }

        public void UpdateFolderStatus(object sender, bool allExpanded)
        {
            // FolderStatus carries the original sender, because the event's own sender is always
            // this service.
            FolderStatusEvent?.Invoke(this, new FolderStatus {Sender = sender, AllExpanded = allExpanded });
        }

        public event EventHandler<Action<IMedia>> AcquireVideoEvent;
        public event EventHandler CompleteVideoAcquireEvent;
        public event EventHandler CancelChangePatientEvent;
        public event EventHandler<ToothViewModel> DisplayHistoricalImagesEvent;
        public event EventHandler<VideoCommand> VideoCommandEvent;
        public event EventHandler PullStillEvent;
        public event EventHandler<IEnumerable<IMedia>> TeethReassignedEvent;
        public event EventHandler FolderExpanded;
        public event EventHandler ExpandAllFolders;
        public event EventHandler CollapseAllFolders;
        public event EventHandler<FolderStatus> FolderStatusEvent;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
