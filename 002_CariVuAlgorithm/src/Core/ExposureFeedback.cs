/*
 * Classifies a grayscale frame as under-exposed, over-exposed or well exposed by reading an
 * intensity histogram taken inside a central disc. CalculateForAce runs a chain of checks on a
 * 256-bin histogram and returns the first verdict that is not good.
 * CalculateForAcquisitionGuidance halves and blurs the frame, bins it into 51 bins, then passes
 * its verdict through two short queues, so its answer depends on earlier calls. Both paths share a
 * cached mask from GetCircularMask, and all state is static, so it persists between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CariVu.Algorithm.Utility;
using Dental.Teeth.Utility;
using Emgu.CV;
using Emgu.CV.Structure;

namespace CariVu.Algorithm.Core
{
    public static class ExposureFeedback
    {
        private static Exposure _prevExposure = Exposure.Undefined;

        private const int FrameCount = 2;

        private const int AverageFrameCount = 3;

        private static readonly Queue<int> FrameStateQueue = new Queue<int>(FrameCount);

        private static readonly Queue<double> FrameStateAverageQueue = new Queue<double>(AverageFrameCount);

        private const byte DarkIntensityThreshold1 = 90;
        private const byte BrightIntensityThreshold1 = 235;
        private const byte LowSignalThreshold = 160;
        private const byte TopPixelThreshold = 216;
        private const double OverExposedThreshold = 2;

        private static readonly int _binSize = 256;

        /// <summary>
        /// Shared by every CalculateForAce call; passing false for accumulate there clears the
        /// previous counts.
        /// </summary>
        private static readonly DenseHistogram EmguHistogram = new DenseHistogram(_binSize, new RangeF(0, _binSize));

        private static Image<Gray, byte> _emguCircularMask;

        /// <summary>
        /// Truncates each bin count toward zero when Array.ConvertAll turns the histogram into
        /// integers.
        /// </summary>
        private static int Float2Int(float val)
        {
            return (int)val;
        }

        public static Exposure CalculateForAce(Image<Gray, byte> emguGrayImage)
        {
            // Pixels at or below 90 become zero, and clearing bin 0 below then removes them from
            // every sum.
            emguGrayImage = emguGrayImage.ThresholdToZero(new Gray(DarkIntensityThreshold1));
            // The disc radius is 45% of the image height, centred on the image.
            var radius = (int)(emguGrayImage.Size.Height * 0.5 * 0.9);
            var center = new Point(emguGrayImage.Size.Width / 2, emguGrayImage.Size.Height / 2);
            var mask = GetCircularMask(emguGrayImage, center, radius, new MCvScalar(255, 255, 255));
            EmguHistogram.Calculate(new[] { emguGrayImage }, false, mask);
            var histogram = Array.ConvertAll(EmguHistogram.GetBinValues(), Float2Int);
            histogram[0] = 0;
            var sumUnderIntensity = 0;
            var sumPeakIntensity = 0;
            var sumOverIntensity = 0;
            var sumLowSignal = 0;
            // Starts at 1 so the later division by sumTop never divides by zero.
            var sumTop = 1;

            // Bins 90 to 125 count as under, 126 to 199 as peak, 200 to 235 as over; 161 and up
            // also count as signal, and 217 and up as top.
            for (var i = DarkIntensityThreshold1; i <= BrightIntensityThreshold1; i++)
            {
                if (i < 126)
                {
                    sumUnderIntensity += histogram[i];
                }
                else if (i > 199)
                {
                    sumOverIntensity += histogram[i];
                }
                else
                {
                    sumPeakIntensity += histogram[i];
                }

                if (i > LowSignalThreshold)
                {
                    sumLowSignal += histogram[i];
                }
                if (i > TopPixelThreshold)
                {
                    sumTop += histogram[i];
                }
            }

            var exposure = (sumPeakIntensity <= sumUnderIntensity || sumLowSignal == 0) ? Exposure.UnderExposed :
                (sumPeakIntensity <= sumOverIntensity) ? Exposure.OverExposed : Exposure.GoodExposure;
            if (exposure != Exposure.GoodExposure)
            {
                return exposure;
            }

            var peakHistoValue = FindPeakHistoValueInRange(histogram, 1);
            // Divides by 255; a peak at bin 190 gives about 0.745, which is over 0.7, so the
            // result is OverExposed.
            var peakHistoValueRatio = peakHistoValue / (histogram.Length - 1.0);

            exposure = (peakHistoValueRatio < 0.3) ? Exposure.UnderExposed : (peakHistoValueRatio > 0.7) ? Exposure.OverExposed : Exposure.GoodExposure;
            if (exposure != Exposure.GoodExposure)
            {
                return exposure;
            }

            var sumInRange = 0;
            // Sums 16 bins around the peak, from peak minus 7 to peak plus 8; for example, 500
            // against a sumTop of 200 gives 2.5, which is over 2, so the result is GoodExposure.
            for (var i = (peakHistoValue - 7); i <= peakHistoValue + 8; i++)
            {
                sumInRange += histogram[i];
            }

            exposure = ((double)sumInRange / sumTop > OverExposedThreshold) ? Exposure.GoodExposure : Exposure.OverExposed;
            return exposure;
        }

        private static Image<Gray, byte> GetCircularMask(Image<Gray, byte> emguGrayImage, Point center, int radius, MCvScalar color)
        {
            // The cache is checked only by width and height, so a cached disc is returned whatever
            // center, radius and color are passed.
            if (_emguCircularMask != null && _emguCircularMask.Width == emguGrayImage.Width &&
                _emguCircularMask.Height == emguGrayImage.Height)
            {
                return _emguCircularMask;
            }
            _emguCircularMask = emguGrayImage.CopyBlank();

            Emgu.CV.CvInvoke.Circle(_emguCircularMask, center, radius, color, -1);
            return _emguCircularMask;
        }

        private static int FindPeakHistoValueInRange(int[] histogram, int subSample)
        {
            if (histogram == null)
            {
                throw new ArgumentNullException("histogram");
            }

            int maxIntensity = 0, maxHistogramValue = 0, maxIndex = -1;
            var index = 0;
            // With a subSample of 1 every bin from 90 to 234 is its own group, and the strict
            // comparison keeps the first of equal maxima; if all counts are zero, maxIndex stays
            // -1 and the result is 89.
            for (var i = DarkIntensityThreshold1; i < BrightIntensityThreshold1; i++)
            {
                maxIntensity += histogram[i];
                if ((i + 1) % subSample == 0)
                {
                    if (maxIntensity > maxHistogramValue)
                    {
                        maxIndex = index;
                        maxHistogramValue = maxIntensity;
                    }
                    index++;
                    maxIntensity = 0;
                }
            }

            return DarkIntensityThreshold1 + maxIndex * subSample;
        }

        public static Exposure CalculateForAcquisitionGuidance(Bitmap bitmap, double sensitivity,
            ToothTypes toothType)
        {
            if (bitmap == null)
            {
                throw new InvalidOperationException(String.Format("{0} can not be null.", "bitmap"));
            }
            var emguImage = new Image<Gray, byte>(bitmap).Resize(0.5, Emgu.CV.CvEnum.Inter.Linear);
            var blur = emguImage.SmoothBlur(5, 5);

            var size = new[] { emguImage.Width, emguImage.Height };
            var r = (int)(Math.Min(size[0], size[1]) * 0.45);
            var center = new Point((int)(size[0] * 0.5), (int)(size[1] * 0.5));

            var finalImg = emguImage.CopyBlank();
            // Pixels outside the disc stay zero in finalImg, and bin 0 is cleared below to drop
            // them.
            blur.Copy(finalImg, GetCircularMask(emguImage, center, r, new MCvScalar(255, 255, 255)));
            // Each of the 51 bins covers about five intensity levels.
            var histogram = new DenseHistogram(51, new RangeF(0, 255));
            histogram.Calculate(new[] { finalImg }, true, null);
            var histData = Array.ConvertAll(histogram.GetBinValues(), Float2Int);
            histData[0] = 0;

            var isBlack = true;
            foreach (var val in histData)
            {
                // Stays true only when every bin is zero, which returns UnderExposed without the
                // band checks.
                isBlack = val <= 0;
                if (!isBlack)
                {
                    break;
                }
            }

            var exposure = Exposure.UnderExposed;
            if (!isBlack)
            {
                const int index = 0;
                var size5 = 17;
                var sumS = 0;
                for (var i = index; i < size5; i++)
                {
                    sumS += histData[i];
                }
                var index1 = size5;
                size5 = index1 + 17;
                var sumI = 0;
                for (var i = index1; i < size5; i++)
                {
                    sumI += histData[i];
                }
                var index2 = size5;
                size5 = index2 + 17;
                var sumHigh = 0;
                for (var i = index2; i < size5; i++)
                {
                    sumHigh += histData[i];
                }
                // Splits the bins into three bands of 17 (shadows 0 to 16, mid 17 to 33,
                // highlights 34 to 50); the frame is good only when the mid band outweighs both
                // others.
                exposure = (sumI > sumS && sumI > sumHigh) ? Exposure.GoodExposure :
                (sumS > sumHigh) ? Exposure.UnderExposed : Exposure.OverExposed;
                if (exposure == Exposure.GoodExposure)
                {
                    var maxIndex = 0;
                    var maxValue = histData[maxIndex];
                    for (var i = 1; i < 51; i++)
                    {
                        if (histData[i] > maxValue)
                        {
                            maxValue = histData[i];
                            maxIndex = i;
                        }
                    }
                    var numRange = maxIndex / 50.0;
                    // Sensitivity sets the half-width of the accepted mode range; sensitivity 4
                    // gives 0.2, so modes from bin 15 to bin 35 (0.3 to 0.7) pass.
                    var factor = sensitivity / 20.0;
                    var minMid = 0.5 - factor;
                    var maxMid = 0.5 + factor;
                    exposure = (numRange >= minMid && numRange <= maxMid) ? Exposure.GoodExposure :
                        (numRange < minMid) ? Exposure.UnderExposed : Exposure.OverExposed;
                    if (exposure == Exposure.GoodExposure)
                    {
                        // A good frame with fewer than 10 pixels in either outer band is still
                        // reported as UnderExposed.
                        if (sumS < 10 || sumHigh < 10)
                        {
                            exposure = Exposure.UnderExposed;
                        }
                    }
                }
            }

            AddFrameState(exposure);

            var frameState = GetFrameState();
            // An unsettled average keeps the last stable verdict.
            if (frameState == Exposure.Undefined)
            {
                return _prevExposure;
            }

            _prevExposure = frameState;

            return _prevExposure;
        }

        private static void AddFrameState(Exposure state)
        {
            if (FrameStateQueue.Count == FrameCount)
            {
                FrameStateQueue.Dequeue();
            }
            FrameStateQueue.Enqueue((int)state);
        }

        private static Exposure GetFrameState()
        {
            return GetFrameStateMean();
        }

        private static Exposure GetFrameStateMean()
        {
            // Averages the last two states; on the first call the queues hold one entry, so that
            // state is returned at once.
            var average = FrameStateQueue.Average();
            if (FrameStateAverageQueue.Count == AverageFrameCount)
            {
                FrameStateAverageQueue.Dequeue();
            }
            FrameStateAverageQueue.Enqueue(average);

            const double tolerance = 0.0001;
            var empty = true;
            var firstValue = FrameStateAverageQueue.First();
            // Any stored average that differs from the oldest by more than the tolerance makes the
            // result Undefined, so after a change the new state must fill four frames in a row
            // before it is returned.
            foreach (var value in FrameStateAverageQueue.Where(value => Math.Abs(value - firstValue) > tolerance))
            {
                empty = false;
            }
            // A steady alternation of two states gives a constant fractional mean, which the cast
            // truncates toward zero.
            return !empty ? Exposure.Undefined : (Exposure)(int)firstValue;
        }
    }
}
