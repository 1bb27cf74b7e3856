/*
 * A named step that may replace a WPF frame through ref, given the acquisition context.
 */
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public interface IFramePostProcessor
    {
        string Name { get; }
        void Process(ref BitmapSource frame, AcquisitionContext context);
    }
}
