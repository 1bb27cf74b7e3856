/*
 * Models one collapsible folder of film-strip media items whose expansion can change in three
 * ways: a click, session-wide expand or collapse events, and a messenger notice that one of its
 * items was selected. Each change pushes a FolderState onto every item and reports to the session
 * service through ExpandFolder. The folder also picks its icon from Type and raises
 * MediaFolderEmpty when its items run out. It also opens the tooth assignment page for its still
 * images.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CariVu.Model;
using CariVu.Model.Media;
using CariVu.Modules;
using CariVu.Services;

namespace CariVu.ViewModel
{
    public class MediaFolderViewModel : ViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private ICommand _assignTeethCommand;
        private ImageSource _folderImage;
        private string _folderText;
        private bool _hasImage;
        private string _imageName;
        private bool _isActive;
        /// <summary>
        /// Tells the next IsExpanded change whether it comes from a click or a bulk expand/collapse
        /// (true) or from an item being selected (false); IsExpanded reads it once and resets it.
        /// </summary>
        private bool _isClicked;
        private bool _isExpanded;
        /// <summary>
        /// Protected so subclasses can fill it directly; its CollectionChanged is hooked in the
        /// constructor for the empty-folder check.
        /// </summary>
        protected SmartObservableCollection<FilmStripMedia> _media;
        private readonly IPatientService _patientService;
        private SydaviaMediaType _type;
        private bool _filterOn = true;

        public MediaFolderViewModel(IPatientService patientService, IApplicationSessionService applicationSessionService)
        {
            ClickCommand = new RelayCommand(Click);
            _media = new SmartObservableCollection<FilmStripMedia>();
            _media.CollectionChanged += MediaOnCollectionChanged;
            // Listens under two tokens, the type names of NewFilmStripMedia and
            // HistoricFilmStripMedia, so selection notices from both kinds of strip item reach
            // ChildSelectionMessageReceived.
            MessengerInstance.Register<NotificationMessage<IMedia>>(this, typeof(NewFilmStripMedia).ToString(), ChildSelectionMessageReceived);
            MessengerInstance.Register<NotificationMessage<IMedia>>(this, typeof(HistoricFilmStripMedia).ToString(), ChildSelectionMessageReceived);

            _patientService = patientService;
            _applicationSessionService = applicationSessionService;
            _applicationSessionService.ExpandAllFolders += ApplicationSessionServiceOnExpandAllFolders;
            _applicationSessionService.CollapseAllFolders += ApplicationSessionServiceOnCollapseAllFolders;
        }

        private void ApplicationSessionServiceOnCollapseAllFolders(object sender, EventArgs eventArgs)
        {
            // Marks the change as a bulk one, so the items receive RestoredCollapse instead of
            // FinalCollapse.
            _isClicked = true;
            IsExpanded = false;
        }

        private void ApplicationSessionServiceOnExpandAllFolders(object sender, EventArgs eventArgs)
        {
            _isClicked = true;
            IsExpanded = true;
        }

        public virtual SmartObservableCollection<FilmStripMedia> Media => _media;

        public ImageSource FolderImage
        {
            get { return _folderImage; }
            private set
            {
                Set(ref _folderImage, value);
                // Kept in step with the image: a null image gives false.
                HasImage = value != null;
            }
        }

        public bool HasImage
        {
            get { return _hasImage; }
            set { Set(ref _hasImage, value); }
        }

        public string FolderText
        {
            get { return _folderText; }
            set { Set(ref _folderText, value); }
        }

        public bool FilterOn
        {
            get { return _filterOn; }
            set { Set(ref _filterOn, value); }
        }

        public SydaviaMediaType Type
        {
            get { return _type; }
            set
            {
                Set(ref _type, value);
                // None stops after storing the value, leaving any earlier icon in place. CariVu
                // and Photo map to their own icons, and every other value falls through to the
                // x-ray icon.
                switch (_type)
                {
                    case SydaviaMediaType.None:
                        return;
                    case SydaviaMediaType.CariVu:
                        _imageName = "carivu";
                        break;
                    case SydaviaMediaType.Photo:
                        _imageName = "iophoto";
                        break;
                    default:
                        _imageName = "ioxray";
                        break;
                }
                // An exception while loading the packed image is swallowed, so FolderImage and
                // HasImage keep their previous values.
                try
                {
                    var folderImage = new BitmapImage();
                    folderImage.BeginInit();
                    folderImage.UriSource = new Uri($"pack://application:,,,/PeltaLor;component/Images/{_imageName}.png");
                    folderImage.EndInit();
                    FolderImage = folderImage;
                }
                catch
                {
                }
            }
        }

        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                Set(ref _isExpanded, value);
                // Example: a click on a collapsed folder sets _isClicked, so every item gets
                // RestoredExpansion. An expansion caused by selecting an item leaves the flag
                // false and gives FinalExpansion.
                var expanded = _isClicked ? FolderState.RestoredExpansion : FolderState.FinalExpansion;
                var collapsed = _isClicked ? FolderState.RestoredCollapse : FolderState.FinalCollapse;
                // The item loop and the ExpandFolder report run on every assignment, even when Set
                // finds no change.
                foreach (var cariVuMedia in Media)
                {
                    cariVuMedia.State = IsExpanded == false ? collapsed : expanded;
                }
                // Reset so that a later change counts as selection-driven unless its caller sets
                // the flag again first.
                _isClicked = false;
                _applicationSessionService.ExpandFolder();
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { Set(ref _isActive, value); }
        }

        public ICommand ClickCommand { get; }

        /// <summary>
        /// CanExecute needs a folder parameter holding at least one item that is not a video, so an
        /// all-video folder disables assignment.
        /// </summary>
        public ICommand AssignTeethCommand => _assignTeethCommand ?? (_assignTeethCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<MediaFolderViewModel>(ExecuteAssignTeeth, o => o != null && o.Media.Any(m => m.Media.Type != SydaviaMediaType.Video)));

        public bool IsUnassigned => IsUnassignedContainer();

        public event EventHandler MediaFolderEmpty;

        public bool IsUnassignedContainer()
        {
            // A folder with null or empty text is the one holding unassigned media.
            return string.IsNullOrEmpty(FolderText);
        }

        private void MediaOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // An add can never empty the folder, so only the other collection actions reach the
            // empty check.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                return;
            }

            var media = (ObservableCollection<FilmStripMedia>) sender;
            if (media.Any())
            {
                return;
            }
            MediaFolderEmpty?.Invoke(this, EventArgs.Empty);
        }

        private void ChildSelectionMessageReceived(NotificationMessage<IMedia> msg)
        {
            // Compares by Equals against the message's media, so activity follows the underlying
            // media rather than the strip item instance.
            var activeChild = _media.Any(o => o.Media.Equals(msg.Content));
            // Auto-expansion on selection is flagged as not clicked, so the items get the Final
            // states.
            if (activeChild && !IsExpanded)
            {
                _isClicked = false;
                IsExpanded = true;
            }

            // A message from a strip item whose runtime type differs from this folder's first item
            // leaves IsActive unchanged. The count check keeps First() off an empty folder.
            if (_media?.Count > 0 && msg.Sender.GetType() == _media.First().GetType())
            {
                IsActive = activeChild;
            }
        }

        private void Click()
        {
            _isClicked = true;
            IsExpanded = !IsExpanded;
        }

        private void ExecuteAssignTeeth(MediaFolderViewModel model)
        {
            // Navigation happens before Populate. The stills query is deferred, so it is evaluated
            // when ToothAssignment enumerates it. The items come from the command parameter, which
            // need not be this folder.
            ViewModelLocator.NavigationService.NavigateTo(NavigationConstants.ToothAssignment);
            var stills = model.Media.Where(o => o.Media.Type != SydaviaMediaType.Video);
            // The application-level locator resource supplies the ToothAssignment view model that
            // receives the patient's ExternalId and the still images.
            var locator = (ViewModelLocator) Application.Current.Resources["Locator"];
            locator.ToothAssignment.Populate(_patientService.CurrentPatient.ExternalId, stills);
        }
    }
}
