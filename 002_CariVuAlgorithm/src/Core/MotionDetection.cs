/*
 * Measures how much a grayscale frame differs from the frame passed on the previous call, using
 * three interchangeable scores, each rounded to two decimals, where 0 means no change. Each method
 * keeps the incoming frame as the reference for the next call, and all three share that one
 * reference, so mixing them compares against whichever frame any of them saw last. On the first
 * call, or after the frame size changes, the frame is compared with itself and so reports no
 * change.
 */
namespace CariVu.Algorithm.Core
{
    public class MotionDetection
    {
        private const int BinSize = 4;
        /// <summary>
        /// Per-bin pixel counts copied out of the two histograms on each HistogramComparisonMethod
        /// call.
        /// </summary>
        private readonly float[] _currentImgHist = new float[BinSize];
        private readonly float[] _backgroundImgHist = new float[BinSize];
        private Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> _backgroundImage;
        private Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> _currentImage;
        /// <summary>
        /// Four bins over 0..256, each covering 64 grey levels.
        /// </summary>
        private readonly Emgu.CV.DenseHistogram _emguCurrentImgHist = new Emgu.CV.DenseHistogram(BinSize, new Emgu.CV.Structure.RangeF(0.0f, 256f));
        private readonly Emgu.CV.DenseHistogram _emguBackgroundImgHist = new Emgu.CV.DenseHistogram(BinSize, new Emgu.CV.Structure.RangeF(0.0f, 256f));

        public double NormalizedCrossCorrelationMethod(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> sourceImage)
        {
            _currentImage = sourceImage;

            if (_backgroundImage != null)
            {
                if (!_backgroundImage.Size.Equals(_currentImage.Size))
                {
                    _backgroundImage = _currentImage;
                }
            }

            if (_backgroundImage == null)
            {
                _backgroundImage = _currentImage;
            }

            // Both frames are the same size, so the correlation result is a single value; the
            // score is 1 minus that value rounded to two decimals, so 0.973 gives 0.03.
            using (Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Single> correlationImage = _currentImage.MatchTemplate(_backgroundImage, Emgu.CV.CvEnum.TemplateMatchingType.CcorrNormed))
            {
                double[] minValues, maxValues;
                System.Drawing.Point[] minLocations, maxLocations;

                correlationImage.MinMax(out minValues, out maxValues, out minLocations, out maxLocations);

                double differenceRatio = 1 - System.Math.Round(maxValues[0], 2);

                _backgroundImage = _currentImage;

                return differenceRatio;
            }
        }

        public double HistogramComparisonMethod(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> sourceImage)
        {
            _currentImage = sourceImage;

            if (_backgroundImage != null)
            {
                if (!_backgroundImage.Size.Equals(_currentImage.Size))
                {
                    _backgroundImage = _currentImage;
                }
            }

            if (_backgroundImage == null)
            {
                _backgroundImage = _currentImage;
            }

            _emguCurrentImgHist.Calculate(new[] { _currentImage }, false, null);
            _emguCurrentImgHist.CopyTo(_currentImgHist);

            _emguBackgroundImgHist.Calculate(new[] { _backgroundImage }, false, null);
            _emguBackgroundImgHist.CopyTo(_backgroundImgHist);

            int imagePixelSize = _currentImage.Width * _currentImage.Height;
            int totalBins = _currentImgHist.Length;
            double maxDifference = double.MinValue;

            // The score is the largest change in any bin's share of pixels: 50% of pixels in bin 0
            // now against 30% before gives 0.2.
            for (int bin = 0; bin < totalBins; bin++)
            {
                float currentRatio = _currentImgHist[bin] / imagePixelSize;
                float backgroundRatio = _backgroundImgHist[bin] / imagePixelSize;
                float difference = System.Math.Abs(currentRatio - backgroundRatio);

                if (difference > maxDifference)
                {
                    maxDifference = difference;
                }
            }

            var differenceRatio = System.Math.Round(maxDifference, 2);

            _backgroundImage = _currentImage;

            return differenceRatio;
        }

        public double BackgroundSubtractionMethod(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> sourceImage)
        {
            _currentImage = sourceImage;

            if (_backgroundImage != null)
            {
                if (!_backgroundImage.Size.Equals(_currentImage.Size))
                {
                    _backgroundImage = _currentImage;
                }
            }

            if (_backgroundImage == null)
            {
                _backgroundImage = _currentImage;
            }

            var subtractedImage = new Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte>(sourceImage.Size);
            Emgu.CV.CvInvoke.AbsDiff(_currentImage, _backgroundImage, subtractedImage);

            // Only pixels that changed by more than 30 grey levels count, because ThresholdToZero
            // zeroes the rest; 7680 counted out of 76800 gives 0.10.
            var filteredImage = subtractedImage.ThresholdToZero(new Emgu.CV.Structure.Gray(30));
            int totalPixels = filteredImage.Width * filteredImage.Height;
            var differenceRatio = System.Math.Round((double)Emgu.CV.CvInvoke.CountNonZero(filteredImage) / totalPixels, 2);

            _backgroundImage = _currentImage;

            return differenceRatio;
        }
    }
}
