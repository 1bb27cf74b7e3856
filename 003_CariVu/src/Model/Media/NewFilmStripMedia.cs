/*
 * A film-strip entry for newly acquired media that starts open, filtered and deletable. Clicking
 * makes its media the session's presentation media and shows historical images for its tooth
 * number before sending the selection message. Right-clicking a non-video sets it as the
 * comparison image.
 */
using CariVu.Services;
using CariVu.ViewModel;

namespace CariVu.Model.Media
{
    internal class NewFilmStripMedia : FilmStripMedia
    {
        private readonly IPatientService _patientService;
        private readonly IToothSelectionService _toothSelectionService;

        public NewFilmStripMedia(
            IMedia media,
            IToothSelectionService toothSelectionService,
            IPatientService patientService,
            IApplicationSessionService applicationSessionService,
            string mediaDescription = null,
            bool showToothNum = false)
            : base(media, applicationSessionService)
        {
            FilterOn = true;
            State = FolderState.Open;
            CanDelete = true;
            ShowToothNumber = showToothNum;

            if (!string.IsNullOrEmpty(mediaDescription))
            {
                // A non-empty description overwrites the media's own; a null or empty one keeps
                // it.
                media.Description = mediaDescription;
            }
            _toothSelectionService = toothSelectionService;
            _patientService = patientService;
        }

        protected override void OnClick()
        {
            ApplicationSessionService.PresentationMedia = Media;
            // The tooth view model is built fresh on each click from the media's current tooth
            // number.
            ApplicationSessionService.DisplayHistoricalImages(new ToothViewModel(_toothSelectionService, _patientService)
            {
                ToothNumber = Media.ToothNumber
            });

            base.OnClick();
        }

        protected override void OnRightClick()
        {
            var stillImage = Media as IStillImage;

            // Videos are never offered for comparison. For any other type that is not a still
            // image, the cast gives null, which is then assigned.
            if (Media.Type == SydaviaMediaType.Video)
            {
                return;
            }

            ApplicationSessionService.ComparisonImage = stillImage;

            base.OnRightClick();
        }
    }
}
