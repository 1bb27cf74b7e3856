/*
 * Control that passes its four bindable inputs, a video and three services, to a
 * VideoPresenterViewModel kept in its own resources under the key "ViewModel". Each dependency
 * property is registered with a change callback. The callback copies the new value onto the
 * matching view-model property, so a binding set on this control reaches the view model. The view
 * model is looked up in Resources on every access and is not stored in a field.
 */
using System.Windows;
using System.Windows.Controls;

namespace CariVu.View
{
    public partial class VideoPresenter
    {
        /// <summary>
        /// The default is null. WPF fires MediaChanged only when the effective value changes, so
        /// the initial null is never pushed to the view model.
        /// </summary>
        public static readonly DependencyProperty MediaProperty = DependencyProperty.Register(
            "Media",
            typeof(Model.Media.IVideo),
            typeof(VideoPresenter),
            new PropertyMetadata(null, MediaChanged));

        /// <summary>
        /// Same pattern as Media: the callback forwards each new value to the view model's
        /// StorageService.
        /// </summary>
        public static readonly DependencyProperty StorageServiceProperty = DependencyProperty.Register(
            "StorageService",
            typeof(Services.IMediaStorageService),
            typeof(VideoPresenter),
            new PropertyMetadata(null, StorageServiceChanged));

        /// <summary>
        /// Forwarded to the view model's PatientService by PatientServiceChanged.
        /// </summary>
        public static readonly DependencyProperty PatientServiceProperty = DependencyProperty.Register(
            "PatientService",
            typeof(Services.IPatientService),
            typeof(VideoPresenter),
            new PropertyMetadata(null, PatientServiceChanged));

        /// <summary>
        /// Forwarded to the view model's ApplicationService by ApplicationServiceChanged.
        /// </summary>
        public static readonly DependencyProperty ApplicationServiceProperty = DependencyProperty.Register(
            "ApplicationService",
            typeof(Services.IApplicationSessionService),
            typeof(VideoPresenter),
            new PropertyMetadata(null, ApplicationServiceChanged));

        /// <summary>
        /// Looked up in this control's resource dictionary on each call. The as-cast gives null if
        /// the entry is missing or of another type.
        /// </summary>
        private ViewModel.VideoPresenterViewModel ViewModel
        {
            get { return Resources["ViewModel"] as ViewModel.VideoPresenterViewModel; }
        }

        public VideoPresenter()
        {
            InitializeComponent();
        }

        public Model.Media.IVideo Media
        {
            get { return (Model.Media.IVideo)GetValue(MediaProperty); }
            set { SetValue(MediaProperty, value); }
        }

        public Services.IMediaStorageService StorageService
        {
            get { return (Services.IMediaStorageService)GetValue(StorageServiceProperty); }
            set { SetValue(StorageServiceProperty, value); }
        }

        public Services.IApplicationSessionService ApplicationService
        {
            get { return (Services.IApplicationSessionService)GetValue(ApplicationServiceProperty); }
            set { SetValue(ApplicationServiceProperty, value); }
        }

        public Services.IPatientService PatientService
        {
            get { return (Services.IPatientService)GetValue(PatientServiceProperty); }
            set { SetValue(PatientServiceProperty, value); }
        }

        /// <summary>
        /// Static because dependency-property callbacks receive the owning object as d. The cast
        /// makes sure d is a VideoPresenter before anything is forwarded. Clearing the property
        /// sends null through to the view model's Video.
        /// </summary>
        private static void MediaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myControl = d as VideoPresenter;
            if (myControl != null)
            {
                myControl.ViewModel.Video = e.NewValue as Model.Media.IVideo;
            }
        }

        /// <summary>
        /// Same forwarding as MediaChanged, applied to the storage service.
        /// </summary>
        private static void StorageServiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myControl = d as VideoPresenter;
            if (myControl != null)
            {
                myControl.ViewModel.StorageService = e.NewValue as Services.IMediaStorageService;
            }
        }

        /// <summary>
        /// Same forwarding as MediaChanged, applied to the application session service.
        /// </summary>
        private static void ApplicationServiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myControl = d as VideoPresenter;
            if (myControl != null)
            {
                myControl.ViewModel.ApplicationService = e.NewValue as Services.IApplicationSessionService;
            }
        }

        /// <summary>
        /// Same forwarding as MediaChanged, applied to the patient service.
        /// </summary>
        private static void PatientServiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var myControl = d as VideoPresenter;
            if (myControl != null)
            {
                myControl.ViewModel.PatientService = e.NewValue as Services.IPatientService;
            }
        }
    }
}
