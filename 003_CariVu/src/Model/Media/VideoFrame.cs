/*
 * Pairs a captured frame with the post-processors and acquisition context to apply to it.
 * ProcessedFrame builds a new result on each read by running each processor in list order on a
 * clone, so OriginalFrame stays untouched. The result is frozen.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Dental.Acquisition.Camera;

namespace CariVu.Model.Media
{
    public class VideoFrame : IVideoFrame
    {
        public VideoFrame(BitmapSource originalFrame, List<IFramePostProcessor> postProcessors, AcquisitionContext context)
        {
            OriginalFrame = originalFrame;
            PostProcessors = postProcessors;
            Context = context;
        }

        public string CaptureDeviceName
        {
            get { return Context?.DeviceName; }

            set { Context.DeviceName = value; }
        }

        public BitmapSource OriginalFrame { get; }

        public BitmapSource ProcessedFrame
        {
            get
            {
                // A null frame yields null without running any processor.
                if (OriginalFrame == null)
                {
                    return null;
                }

                var result = OriginalFrame.Clone();

                if (PostProcessors != null)
                {
                    foreach (var postProcessor in PostProcessors)
                    {
                        // Passed by ref, a processor may replace the bitmap, and the next
                        // processor receives the replacement.
                        postProcessor.Process(ref result, Context);
                    }
                }
                result.Freeze();

                return result;
            }
        }

        public List<IFramePostProcessor> PostProcessors { get; }

        public AcquisitionContext Context { get; }
    }
}
