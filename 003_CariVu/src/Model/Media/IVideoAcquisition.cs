/*
 * A video in acquisition: IMediaAcquisition and IVideo members, plus Stage.
 */
namespace CariVu.Model.Media
{
    public interface IVideoAcquisition : IMediaAcquisition, IMedia, IVideo
    {
        void Stage();
    }
}
