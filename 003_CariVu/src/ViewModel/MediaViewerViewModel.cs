/*
 * Shows the media item the session service currently presents. A PresentationMedia change on the
 * service copies the new value into Media, and any VideoMode change clears it. The three services
 * are also exposed as read-only properties.
 */
using System.ComponentModel;
using CariVu.Model.Media;
using CariVu.Services;
using GalaSoft.MvvmLight;

namespace CariVu.ViewModel
{
    public class MediaViewerViewModel : CariVuViewModelBase
    {
        private IMedia _media;

        public MediaViewerViewModel(IMediaStorageService storageService, IPatientService patientService,
            IApplicationSessionService applicationSessionService)
        {
            StorageService = storageService;
            PatientService = patientService;
            ApplicationService = applicationSessionService;
            ApplicationService.PropertyChanged += ApplicationServiceOnPropertyChanged;
        }

        public IMediaStorageService StorageService { get; }

        public IPatientService PatientService { get; }

        public IApplicationSessionService ApplicationService { get; }

        public IMedia Media
        {
            get { return _media; }
            set { Set(ref _media, value); }
        }

        private void ApplicationServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names are matched as exact strings, so renaming either service property
            // stops these updates without a compile error.
            if (e.PropertyName.Equals("PresentationMedia"))
            {
                Media = ApplicationService.PresentationMedia;
                return;
            }

            if (e.PropertyName.Equals("VideoMode"))
            {
                Media = null;
            }
        }
    }
}
