/*
 * Post-processor that mirrors a frame left to right when the context sets ApplyFlipX, and
 * otherwise leaves it unchanged.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera
{
    public class MirrorFrameProcessor : IFramePostProcessor
    { 
        public string Name => nameof(MirrorFrameProcessor);

        public void Process(ref BitmapSource frame, AcquisitionContext context)
        {
            if (!context.ApplyFlipX)
            {
                return;
            }
            
            var transformedBitmap = new TransformedBitmap();
            transformedBitmap.BeginInit();
            transformedBitmap.Source = frame.Clone();
            // A scale of -1 on X mirrors horizontally; the result replaces the caller's reference
            // while the clone keeps the input unchanged.
            transformedBitmap.Transform = new ScaleTransform(-1, 1);
            transformedBitmap.EndInit();
            frame = transformedBitmap;
        }
    }
}
