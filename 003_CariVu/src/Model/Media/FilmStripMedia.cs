/*
 * Wraps one media item as a selectable film-strip entry for the UI. Clicking sends a
 * NotificationMessage carrying the media on a messenger channel named after the runtime type. Each
 * entry registered on that channel sets IsSelected to whether the message carries media equal to
 * its own, so one click selects the matching entry and clears the rest. Delete discards the media
 * and, if this entry is selected, clears the session's presentation media.
 */
using System;
using System.Windows.Input;
using CariVu.Services;
using CariVu.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;

namespace CariVu.Model.Media
{
    public class FilmStripMedia : ViewModelBase, IFilmStripMedia<IMedia>
    {
        protected readonly IApplicationSessionService ApplicationSessionService;
        private bool _isSelected;
        private bool _canDelete;
        private FolderState _state;
        private bool _showToothNumber;
        private bool _filterOn = true;

        public FilmStripMedia(IMedia media, IApplicationSessionService applicationSessionService)
        {
            Media = media;
            // The channel token is the runtime type name, so entries only select among others of
            // exactly the same type.
            MessageContext = GetType().ToString();
            ApplicationSessionService = applicationSessionService;
            // This command is enabled only while CanDelete is true; the cast skips the discard for
            // media that are not acquisitions.
            DeleteCommand = new RelayCommand(() =>
            {
                (Media as IMediaAcquisition)?.Discard();

                if (IsSelected)
                {
                    ApplicationSessionService.PresentationMedia = null;
                }
            }, () => CanDelete);

            ClickCommand = new RelayCommand(OnClick);
            RightClickCommand = new RelayCommand(OnRightClick);

            MessengerInstance.Register<NotificationMessage<IMedia>>(this, MessageContext, SelectionMessageReceived);
        }

        public string MessageContext { get; }

        public ICommand ClickCommand { get; }

        public ICommand RightClickCommand { get; }

        public ICommand DeleteCommand { get; }

        private void SelectionMessageReceived(NotificationMessage<IMedia> obj)
        {
            // Selection rests on Media.Equals, so every entry whose media equals the sent one
            // becomes selected.
            IsSelected = Media.Equals(obj.Content);
        }

        protected virtual void OnClick()
        {
            var msg = new NotificationMessage<IMedia>(this, Media, string.Empty);
            MessengerInstance.Send(msg, MessageContext);
        }

        /// <summary>
        /// Does nothing here; subclasses override it.
        /// </summary>
        protected virtual void OnRightClick()
        {
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        public FolderState State
        {
            get { return _state; }
            set { Set(ref _state, value); }
        }

        public bool CanDelete
        {
            get { return _canDelete; }
            set { Set(ref _canDelete, value); }
        }

        public bool FilterOn
        {
            get { return _filterOn; }
            set { Set(ref _filterOn, value); }
        }

        public bool ShowToothNumber
        {
            get { return _showToothNumber; }
            protected set { Set(ref _showToothNumber, value); }
        }

        public IMedia Media { get; }
    }
}
