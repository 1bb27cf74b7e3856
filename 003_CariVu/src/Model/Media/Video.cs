/*
 * Adds indexed frame access, the last valid index, the frame rate and a timed recording start to
 * the media base.
 */
namespace CariVu.Model.Media
{
    public abstract class Video : Media, IVideo
    {
        public abstract int MaxIndex { get; }

        public abstract IVideoFrame this[int index] { get; }

        public abstract ITimedVideoRecorder StartRecording(int duration, System.Action recordingFinished);
        public abstract int FrameRate { get; }
    }
}
