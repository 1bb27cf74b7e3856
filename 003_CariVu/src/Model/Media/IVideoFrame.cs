/*
 * Pairs an original frame with its processed frame, the post-processors in a mutable List and the
 * AcquisitionContext it carries.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Dental.Acquisition.Camera;

namespace CariVu.Model.Media
{
    public interface IVideoFrame
    {
        BitmapSource OriginalFrame { get; }
        BitmapSource ProcessedFrame { get; }

        List<IFramePostProcessor> PostProcessors { get; }

        AcquisitionContext Context { get; }
    }
}
