/*
 * Adds bitmaps to a video opened at a path and frame rate. The compression quality argument is
 * nullable and defaults to null.
 */
using System.Drawing;

namespace CariVu.Utilities.VideoRecorder
{
    public interface IVideoRecorder
    {
        void Open(string path, int frameRate, int? useCompressionWithQuality = null);

        void Close();

        void AddFrame(Bitmap currentFrame);
    }
}
