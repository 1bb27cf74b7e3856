/*
 * A film-strip entry for earlier images whose click also sets the session's comparison image
 * before the normal selection message. Media that is not a still image sets the comparison image
 * to null.
 */
using CariVu.Services;

namespace CariVu.Model.Media
{
    public class HistoricFilmStripMedia : FilmStripMedia
    {
        public HistoricFilmStripMedia(IMedia media, IApplicationSessionService applicationSessionService)
            : base(media, applicationSessionService)
        {
        }

        protected override void OnClick()
        {
            ApplicationSessionService.ComparisonImage = Media as IStillImage;
            base.OnClick();
        }
    }
}
