/*
 * A video exposes frames by index, a MaxIndex and an integer frame rate; StartRecording takes a
 * duration and a recordingFinished callback and returns a recorder that accepts frames one call at
 * a time, each with its context and post-processors, until StopRecording.
 */
using System;

namespace CariVu.Model.Media
{
    public interface ITimedVideoRecorder
    {
        int CurrentIndex { get; }

        void AddFrame(System.Windows.Media.Imaging.BitmapSource frame,
            Dental.Acquisition.Camera.AcquisitionContext context,
            System.Collections.Generic.List<Dental.Acquisition.Camera.IFramePostProcessor> postProcessors);

        void StopRecording();
    }

    public interface IVideo : IMedia
    {
        int MaxIndex { get; }
        IVideoFrame this[int index] { get; }
        int FrameRate { get; }

        ITimedVideoRecorder StartRecording(int duration, Action recordingFinished);
    }
}
