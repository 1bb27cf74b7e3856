/*
 * Orientation rule for Ior mode. No rotation is set, so Rotate keeps its default of None, and only
 * ApplyFlipY is consulted. With a nonzero tooth number markers are drawn: the jaw picks a top or
 * bottom buccal side, and the left/right test picks the mesial side. The resulting flips decide
 * the mirroring, and when both are set the post-processor turns the frame by 180 degrees.
 */
using Dental.Teeth.Utility;

namespace Dental.Acquisition.Camera.CariVu
{
    using Teeth = Dental.Teeth.Utility.Teeth;

    class FrameProcessorIor : FrameProcessorBase
    {
        public FrameProcessorIor(bool flippedView, bool applyFlipX, bool applyFlipY, int toothNo)
            : base(flippedView, applyFlipX, applyFlipY, toothNo)
        {
        }

        public override FrameOrientationResult ProcessFrame()
        {
            // Both flips are reset here; Rotate is not touched.
            OrientationResult.FlipX = false;
            OrientationResult.FlipY = false;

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
        /// Normal view: without ApplyFlipY, lower teeth get Buccal Bottom and upper teeth get
        /// Buccal Top, left teeth stay unflipped and right teeth get both flips. ApplyFlipY swaps
        /// top and bottom, flips left teeth in Y only and flips right teeth in X only.
        /// </summary>
        void ProcessNormalView()
        {
            if (ApplyFlipY)
            {
                if (FdiToothNo == 0)
                {
                    OrientationResult.FlipY = true;
                    return;
                }

                OrientationResult.DrawMarkers = true;

                if (Teeth.IsLeftTooth(FdiToothNo))
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalTopAndMesialLeft();
                    }
                    else
                    {
                        MakeBuccalBottomAndMesialLeft();
                    }
                    OrientationResult.FlipY = true;
                }
                else
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalTopAndMesialRight();
                    }
                    else
                    {
                        MakeBuccalBottomAndMesialRight();
                    }
                    OrientationResult.FlipX = true;
                }
            }
            else
            {
                if (FdiToothNo == 0)
                {
                    return;
                }

                OrientationResult.DrawMarkers = true;

                if (Teeth.IsLeftTooth(FdiToothNo))
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalBottomAndMesialLeft();
                    }
                    else
                    {
                        MakeBuccalTopAndMesialLeft();
                    }
                }
                else
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalBottomAndMesialRight();
                    }
                    else
                    {
                        MakeBuccalTopAndMesialRight();
                    }

                    // Example: an upper tooth on the right with no ApplyFlipY gives Buccal Top,
                    // Mesial Right and both flips, which become Rotate180FlipNone.
                    OrientationResult.FlipX = true;
                    OrientationResult.FlipY = true;
                }
            }
        }

        /// <summary>
        /// Flipped view treats a right tooth the way normal view treats a left tooth, for both the
        /// mesial side and the flips, but with buccal top and bottom swapped.
        /// </summary>
        void ProcessFlippedView()
        {
            if (ApplyFlipY)
            {
                // Tooth 0 gets only the requested Y flip, with the markers off.
                if (FdiToothNo == 0)
                {
                    OrientationResult.FlipY = true;
                    return;
                }

                OrientationResult.DrawMarkers = true;

                // The test is negated, so teeth on the right take this branch.
                if (!Teeth.IsLeftTooth(FdiToothNo))
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalBottomAndMesialLeft();
                    }
                    else
                    {
                        MakeBuccalTopAndMesialLeft();
                    }

                    OrientationResult.FlipY = true;
                }
                else
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalBottomAndMesialRight();
                    }
                    else
                    {
                        MakeBuccalTopAndMesialRight();
                    }

                    OrientationResult.FlipX = true;
                }
            }
            else
            {
                if (FdiToothNo == 0)
                {
                    return;
                }

                OrientationResult.DrawMarkers = true;

                if (!Teeth.IsLeftTooth(FdiToothNo))
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalTopAndMesialLeft();
                    }
                    else
                    {
                        MakeBuccalBottomAndMesialLeft();
                    }
                }
                else
                {
                    if (Teeth.IsLowerTooth(FdiToothNo))
                    {
                        MakeBuccalTopAndMesialRight();
                    }
                    else
                    {
                        MakeBuccalBottomAndMesialRight();
                    }

                    OrientationResult.FlipY = true;
                    OrientationResult.FlipX = true;
                }
            }
        }
    }
}
