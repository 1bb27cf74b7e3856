/*
 * Orientation rule for Iop mode. The frame is always rotated, by 90 degrees in flipped view and by
 * 270 degrees otherwise, and it is never flipped vertically. The horizontal flip depends on the
 * jaw and on ApplyFlipX, and ApplyFlipY is never consulted. With a nonzero tooth number the
 * markers are turned on, the buccal side comes from the left/right test, and mesial is Bottom in
 * normal view and Top in flipped view.
 */
using Dental.Teeth.Utility;

namespace Dental.Acquisition.Camera.CariVu
{
    using Teeth = Dental.Teeth.Utility.Teeth;

    class FrameProcessorIop : FrameProcessorBase
    {
        public FrameProcessorIop(bool flippedView, bool applyFlipX, bool applyFlipY, int toothNo)
            : base(flippedView, applyFlipX, applyFlipY, toothNo)
        {
        }

        public override FrameOrientationResult ProcessFrame()
        {
            // Both flips are reset first, while DrawMarkers and the marker sides are only ever
            // set; this relies on the fresh result of a new processor.
            OrientationResult.FlipX = false;
            OrientationResult.FlipY = false;
            OrientationResult.Rotate = FlippedView ? RotateAmount.Rotate90 : RotateAmount.Rotate270;

            if (FlippedView)
            {
                ProcessFlippedView();
            }
            else
            {
                ProcessNormalView();
            }

            return OrientationResult;
        }

        /// <summary>
        /// Normal view: without ApplyFlipX, lower teeth stay unflipped and upper teeth get FlipX.
        /// ApplyFlipX inverts that choice and also mirrors the buccal side, so left teeth get
        /// Buccal Left instead of Right.
        /// </summary>
        void ProcessNormalView()
        {
            if (ApplyFlipX)
            {
                // Tooth 0 with ApplyFlipX only flips, with no markers.
                if (FdiToothNo == 0)
                {
                    OrientationResult.FlipX = true;
                    return;
                }

                OrientationResult.DrawMarkers = true;

                if (Teeth.IsLowerTooth(FdiToothNo))
                {
                    OrientationResult.FlipX = true;

                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalLeftAndMesialBottom();
                    }
                    else
                    {
                        MakeBuccalRightAndMesialBottom();
                    }
                }
                else
                {
                    OrientationResult.FlipX = false;

                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalLeftAndMesialBottom();
                    }
                    else
                    {
                        MakeBuccalRightAndMesialBottom();
                    }
                }
            }
            else
            {
                if (FdiToothNo == 0)
                {
                    return;
                }

                OrientationResult.DrawMarkers = true;

                // Example: a lower tooth on the left with no ApplyFlipX gives Rotate270, FlipX
                // false, Buccal Right and Mesial Bottom, which the post-processor turns into
                // Rotate270FlipNone.
                if (Teeth.IsLowerTooth(FdiToothNo))
                {
                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalRightAndMesialBottom();
                    }
                    else
                    {
                        MakeBuccalLeftAndMesialBottom();
                    }
                }
                else
                {
                    OrientationResult.FlipX = true;

                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalRightAndMesialBottom();
                    }
                    else
                    {
                        MakeBuccalLeftAndMesialBottom();
                    }
                }
            }
        }

        /// <summary>
        /// Flipped view: without ApplyFlipX the buccal side follows the tooth side. With ApplyFlipX
        /// the buccal side is mirrored, and the FlipX chosen below is inverted at the end.
        /// </summary>
        void ProcessFlippedView()
        {
            if (ApplyFlipX)
            {
                if (FdiToothNo == 0)
                {
                    OrientationResult.FlipX = true;
                    return;
                }

                OrientationResult.DrawMarkers = true;

                if (Teeth.IsLowerTooth(FdiToothNo))
                {
                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalRightAndMesialTop();
                    }
                    else
                    {
                        MakeBuccalLeftAndMesialTop();
                    }
                }
                else
                {
                    OrientationResult.FlipX = true;

                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalRightAndMesialTop();
                    }
                    else
                    {
                        MakeBuccalLeftAndMesialTop();
                    }
                }

                // The inversion takes lower teeth from false to true and upper teeth from true to
                // false. The tooth-0 path has already returned, so its FlipX stays true.
                OrientationResult.FlipX = !OrientationResult.FlipX;
            }
            else
            {
                if (FdiToothNo == 0)
                {
                    return;
                }

                OrientationResult.DrawMarkers = true;

                if (Teeth.IsLowerTooth(FdiToothNo))
                {
                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalLeftAndMesialTop();
                    }
                    else
                    {
                        MakeBuccalRightAndMesialTop();
                    }
                }
                else
                {
                    OrientationResult.FlipX = true;

                    if (Teeth.IsLeftTooth(FdiToothNo))
                    {
                        MakeBuccalLeftAndMesialTop();
                    }
                    else
                    {
                        MakeBuccalRightAndMesialTop();
                    }
                }
            }
        }
    }
}
