/*
 * Post-processor that always replaces the frame with the watermarked image from
 * WaterMarkAnnotation; the context is not read.
 */
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public class TechPreviewWaterMarkPostProcessor : IFramePostProcessor
    {
        public string Name => nameof(TechPreviewWaterMarkPostProcessor);

        public void Process(ref BitmapSource frame, AcquisitionContext context)
        {
            WaterMarkAnnotation water = new WaterMarkAnnotation(frame);
            frame = water.DrawWaterMark();
        }
    }
}
