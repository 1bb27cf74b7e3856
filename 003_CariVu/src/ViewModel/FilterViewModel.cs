/*
 * Holds the on/off state of four image-type filters (x-ray, photo, EO photo, CariVu) plus a
 * show-all flag for tooth history. Every change to any of these properties rebuilds a complete
 * ToothHistoryFilter from all five current values and assigns it to the session service, so the
 * service always receives a full snapshot rather than a single changed flag. Toggle commands
 * receive the control's current state and store its inverse.
 */
using System.Windows.Input;
using CariVu.Services;
using GalaSoft.MvvmLight.CommandWpf;

namespace CariVu.ViewModel
{
    public class FilterViewModel : CariVuViewModelBase
    {
        private readonly IApplicationSessionService _applicationSessionService;
        private bool _cariVuFilterEnabled;

        private bool _eoPhotoFilterEnabled;

        private ICommand _filterCariVuCommand;

        private ICommand _filterXrayCommand;

        private ICommand _photoEOFilterCommand;

        private ICommand _photoFilterCommand;

        private bool _photoFilterEnabled;

        private bool _showAllImages;

        private bool _xrayFilterEnabled;

        public FilterViewModel(IApplicationSessionService applicationSessionService)
        {
            _applicationSessionService = applicationSessionService;
            // The chained assignment runs setters right to left: EOPhotoFilterEnabled,
            // CariVuFilterEnabled, PhotoFilterEnabled, then XrayFilterEnabled and ShowAllImages,
            // each pushing a filter. Only the last of these five pushes has every flag true; the
            // first carries EOPhoto on and everything else off.
            var isEnabled = (PhotoFilterEnabled = CariVuFilterEnabled = EOPhotoFilterEnabled = true);
            XrayFilterEnabled = isEnabled;

            ShowAllImages = true;
        }

        public ICommand FilterCariVuCommand => _filterCariVuCommand ?? (_filterCariVuCommand = new GalaSoft.MvvmLight.Command.RelayCommand<bool>(CarivuClick));

        public bool CariVuFilterEnabled
        {
            get { return _cariVuFilterEnabled; }
            // SendFilterMessage runs even when Set reports no change, so reassigning the same
            // value still republishes the filter.
            set
            {
                Set(ref _cariVuFilterEnabled, value);
                SendFilterMessage();
            }
        }

        public bool ShowAllImages
        {
            get { return _showAllImages; }
            set
            {
                Set(ref _showAllImages, value);
                SendFilterMessage();
            }
        }

        public ICommand FilterPhotoCommand => _photoFilterCommand ?? (_photoFilterCommand = new RelayCommand<bool>(PhotoClick));

        public ICommand FilterEOPhotoCommand => _photoEOFilterCommand ?? (_photoEOFilterCommand = new RelayCommand<bool>(EOPhotoClick));

        public bool PhotoFilterEnabled
        {
            get { return _photoFilterEnabled; }
            set
            {
                Set(ref _photoFilterEnabled, value);
                SendFilterMessage();
            }
        }

        public bool EOPhotoFilterEnabled
        {
            get { return _eoPhotoFilterEnabled; }
            set
            {
                Set(ref _eoPhotoFilterEnabled, value);
                SendFilterMessage();
            }
        }

        public ICommand FilterXrayCommand => _filterXrayCommand ?? (_filterXrayCommand = new RelayCommand<bool>(XRayClick));

        public bool XrayFilterEnabled
        {
            get { return _xrayFilterEnabled; }
            set
            {
                Set(ref _xrayFilterEnabled, value);
                SendFilterMessage();
            }
        }

        /// <summary>
        /// The command parameter is the button's current checked state; storing its inverse toggles
        /// the flag and republishes through the setter.
        /// </summary>
        private void CarivuClick(bool obj)
        {
            CariVuFilterEnabled = !obj;
        }

        private void SendFilterMessage()
        {
            // Built fresh from the property getters, so it includes the value the calling setter
            // has just stored.
            var filter = new ToothHistoryFilter
            {
                XRayOn = XrayFilterEnabled,
                PhotoOn = PhotoFilterEnabled,
                EOPhotoOn = EOPhotoFilterEnabled,
                CarivuOn = CariVuFilterEnabled,
                ShowAll = ShowAllImages
            };
            _applicationSessionService.HistoryFilter = filter;
        }

        private void PhotoClick(bool obj)
        {
            PhotoFilterEnabled = !obj;
        }

        private void EOPhotoClick(bool obj)
        {
            EOPhotoFilterEnabled = !obj;
        }

        private void XRayClick(bool obj)
        {
            XrayFilterEnabled = !obj;
        }
    }
}
