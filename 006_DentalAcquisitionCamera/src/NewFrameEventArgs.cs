/*
 * Carries one processed camera frame to event handlers, together with the pre-processor results
 * and the acquisition context in effect. Post-processors added to the list are applied only when
 * Frame is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(BitmapSource frame, Dictionary<string, object> frameParameters, AcquisitionContext context)
        {
            FrameParameters = frameParameters;
            Context = context;
            PostProcessors = new List<IFramePostProcessor>();
            OriginalFrame = frame;
        }

        public AcquisitionContext Context { get; }

        public List<IFramePostProcessor> PostProcessors { get; }

        public Dictionary<string, object> FrameParameters { get; }

        public BitmapSource OriginalFrame { get; }
        public BitmapSource Frame
        {
            get
            {
                // Every read clones OriginalFrame and reruns all post-processors in list order, so
                // OriginalFrame never changes and repeated reads repeat the work.
                var postProcessedFrame = OriginalFrame.Clone();
                foreach (var processor in PostProcessors)
                {
                    processor.Process(ref postProcessedFrame, Context);
                }

                postProcessedFrame.Freeze();
                return postProcessedFrame;
            }
        }
    }
}
