/*
 * A named step that may replace a GDI+ Bitmap through ref and exposes a result object.
 */
using System.Drawing;

namespace Dental.Acquisition.Camera
{
    public interface IFramePreProcessor
    {
        string Name { get; }

        object Result { get; }

        void Process(ref Bitmap frame, AcquisitionContext context);
    }
}
