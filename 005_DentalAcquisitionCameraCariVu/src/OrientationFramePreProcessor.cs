/*
 * A post-processing step that orients each acquired frame. It picks a rule class by the context's
 * orientation mode and runs it to get flips, rotation and marker sides. It records the mode and
 * the flipped-view flag on that result and applies one combined GDI+ RotateFlip. The frame is
 * replaced through the ref parameter by a converted copy, and the orientation result is exposed as
 * Result.
 */
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Dental.Acquisition.Camera.CariVu
{
    public class OrientationFramePreProcessor : IFramePostProcessor
    {
        public object Result { get; private set; }
        public string Name => "OrientationFrameProcessor";

        public void Process(ref BitmapSource frame, AcquisitionContext context)
        {
            // A new processor is built for each frame, so its result object starts from default
            // values each time.
            var processor = GetProcessor(context);
            var orientation = processor.ProcessFrame();
            orientation.OrientationMode = context.OrientationMode;
            orientation.FlippedViewOn = context.FlippedView;
            
            // The WPF frame is copied into a GDI+ bitmap, transformed and copied back, and the
            // using block disposes of the intermediate bitmap after the new frame exists.
            using (var bitmap = frame.ToBitmapUsingPixelCopy())
            {
                bitmap.RotateFlip(GetRotateFlipXy(orientation));
                frame = bitmap.ToBitmapSourceUsingPixelCopy();
            }

            Result = orientation;
        }

        /// <summary>
        /// Ior and Iop each get their own rule, and any other mode falls back to the manual rule.
        /// </summary>
        FrameProcessorBase GetProcessor(AcquisitionContext context)
        {
            switch (context.OrientationMode)
            {
                case OrientationMode.Ior:
                    return new FrameProcessorIor(context.FlippedView, context.ApplyFlipX, context.ApplyFlipY, context.CurrentFdiToothNo);
                case OrientationMode.Iop:
                    return new FrameProcessorIop(context.FlippedView, context.ApplyFlipX, context.ApplyFlipY, context.CurrentFdiToothNo);
                default:
                    return new FrameProcessorManual(context.FlippedView, context.ApplyFlipX, context.ApplyFlipY, context.CurrentFdiToothNo);
            }
        }


        /// <summary>
        /// Combines the flips and the rotation into one RotateFlipType in two stages: the flips
        /// first, then the rotation added to the rotate part modulo 360, with the flip kept. A null
        /// result yields no change.
        /// </summary>
        private static RotateFlipType GetRotateFlipXy(FrameOrientationResult e)
        {
            var rotateFlipType = RotateFlipType.RotateNoneFlipNone;
            if (e == null)
            {
                return rotateFlipType;
            }

            if (e.FlipY)
            {
                // FlipY alone is encoded as Rotate180FlipX, which equals a vertical flip. Adding
                // FlipX cancels the X mirror and leaves a plain 180-degree turn.
                rotateFlipType = RotateFlipType.Rotate180FlipX;

                if (e.FlipX)
                {
                    rotateFlipType = RotateFlipType.Rotate180FlipNone;
                }
            }
            else if (e.FlipX)
            {
                rotateFlipType = RotateFlipType.RotateNoneFlipX;

            }

            // Example: FlipX with Rotate270 starts as RotateNoneFlipX, and 0+270 gives
            // Rotate270FlipX. FlipY with Rotate90 starts as Rotate180FlipX, and 180+90 gives
            // Rotate270FlipX. RotateAmount.None matches no case and leaves the flip result as it
            // is.
            switch (e.Rotate)
            {
                case RotateAmount.Rotate90:
                    switch (rotateFlipType)
                    {
                        case RotateFlipType.RotateNoneFlipNone:
                            rotateFlipType = RotateFlipType.Rotate90FlipNone;
                            break;
                        case RotateFlipType.Rotate180FlipX:
                            rotateFlipType = RotateFlipType.Rotate270FlipX;
                            break;
                        case RotateFlipType.Rotate180FlipNone:
                            rotateFlipType = RotateFlipType.Rotate270FlipNone;
                            break;
                        case RotateFlipType.RotateNoneFlipX:
                            rotateFlipType = RotateFlipType.Rotate90FlipX;
                            break;
                        // Only the four values set above can reach these switches, so the default
                        // branches never change anything.
                        default:
                            break;
                    }
                    break;
                case RotateAmount.Rotate180:
                    switch (rotateFlipType)
                    {
                        case RotateFlipType.RotateNoneFlipNone:
                            rotateFlipType = RotateFlipType.Rotate180FlipNone;
                            break;
                        case RotateFlipType.Rotate180FlipX:
                            rotateFlipType = RotateFlipType.RotateNoneFlipX;
                            break;
                        case RotateFlipType.Rotate180FlipNone:
                            rotateFlipType = RotateFlipType.RotateNoneFlipNone;
                            break;
                        case RotateFlipType.RotateNoneFlipX:
                            rotateFlipType = RotateFlipType.Rotate180FlipX;
                            break;
                        default:
                            break;
                    }
                    break;
                case RotateAmount.Rotate270:
                    switch (rotateFlipType)
                    {
                        case RotateFlipType.RotateNoneFlipNone:
                            rotateFlipType = RotateFlipType.Rotate270FlipNone;
                            break;
                        case RotateFlipType.Rotate180FlipX:
                            rotateFlipType = RotateFlipType.Rotate90FlipX;
                            break;
                        case RotateFlipType.Rotate180FlipNone:
                            rotateFlipType = RotateFlipType.Rotate90FlipNone;
                            break;
                        case RotateFlipType.RotateNoneFlipX:
                            rotateFlipType = RotateFlipType.Rotate270FlipX;
                            break;
                        default:
                            break;
                    }
                    break;
            }

            return rotateFlipType;
        }
    }
}
