/*
 * Picks one frame from a live camera stream and returns it through outImage; on frames that are
 * not chosen, outImage is null. ForCariVuDevice half-scales each frame to grayscale and counts it
 * as a tooth frame when exposure is good and HoughEvaluation finds a centred pair of circles. It
 * buffers a run of such frames, returns the middle one, then waits for a long non-tooth gap before
 * buffering again. ForDexcamDevice instead waits until five frames in a row are nearly motionless,
 * as scored by MotionDetection against the previous frame, and returns the frame only if HasTooth
 * accepts it. Both device methods keep state across calls, so frames must be fed in stream order.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using CariVu.Algorithm.Utility;
using ImageUtility = CariVu.Algorithm.Utility.ImageUtility;

#endregion

namespace CariVu.Algorithm.Core
{
    public class AutoCameraExposure
    {
        /// <summary>
        /// Number of real tooth frames the buffer must hold before its middle entry is returned;
        /// queued null markers come on top of this count.
        /// </summary>
        private const int DesiredGoodTeeth = 9;

        /// <summary>
        /// Most null markers the buffer may hold; one more non-tooth frame drops the oldest part of
        /// the run, up to and including its first marker.
        /// </summary>
        private const int MaximumBadTeeth = 2;

        /// <summary>
        /// Consecutive non-tooth frames needed after a capture before buffering starts again; any
        /// tooth frame in between restarts the count.
        /// </summary>
        private const int EnableThreshold = 10;

        private const int QueueSize = 5;
        
        /// <summary>
        /// Both device methods analyse frames at half width and height, but the bitmap handed back
        /// is always the unscaled input.
        /// </summary>
        private const double ScaleFactor = 0.5;

        private const double HistComparisonThreshold = 0.04;

        /// <summary>
        /// A frame whose background-subtraction ratio exceeds this fraction re-arms ForDexcamDevice
        /// for another capture.
        /// </summary>
        private const double BackgroundSubThreshold = 0.1;

        /// <summary>
        /// Used in HasTooth as the largest allowed share of image pixels where the largest object
        /// overlaps the thresholded a channel.
        /// </summary>
        private const double NormCrossCorrThreshold = 0.03;
        
        /// <summary>
        /// Last QueueSize difference ratios seen by ForDexcamDevice; being static, one history is
        /// shared and fed by every instance.
        /// </summary>
        private static readonly Queue<double> AssessmentQueue = new Queue<double>(QueueSize);

        /// <summary>
        /// Buffer for ForCariVuDevice: tooth frames in arrival order plus null entries marking
        /// non-tooth frames seen during the run.
        /// </summary>
        private readonly Queue<System.Drawing.Bitmap> _imageQueue = new Queue<System.Drawing.Bitmap>(11);

        private readonly MotionDetection _motionDetection = new MotionDetection();

        /// <summary>
        /// ForDexcamDevice state: true while waiting for a still scene, false after a capture
        /// attempt until motion is seen again.
        /// </summary>
        private bool _acquireNextFrame = true;

        /// <summary>
        /// ForCariVuDevice state: true while buffering, false after a capture until EnableThreshold
        /// non-tooth frames arrive in a row.
        /// </summary>
        private bool _enableDetection = true;

        /// <summary>
        /// While buffering this equals the number of null markers in _imageQueue; while buffering
        /// is off it counts consecutive non-tooth frames.
        /// </summary>
        private int _numberBadTeeth;

        public void ForCariVuDevice(System.Drawing.Bitmap inImage, out System.Drawing.Bitmap outImage)
        {
            if (inImage == null)
                throw new InvalidOperationException($"{nameof(inImage)} can not be null.");

            outImage = null;
            var hasTooth = false;
            var emguGrayImage = new Image<Gray, byte>(inImage);
            emguGrayImage = emguGrayImage.Resize(ScaleFactor, Emgu.CV.CvEnum.Inter.Nearest);

            // A frame counts as a tooth only if exposure is good and HoughEvaluation accepts it;
            // the && skips the Hough search on badly exposed frames.
            if (ExposureFeedback.CalculateForAce(emguGrayImage) == Exposure.GoodExposure && HoughEvaluation(emguGrayImage))
            {
                hasTooth = true;
            }
            
            if (hasTooth)
            {
                if (_enableDetection)
                {
                    _imageQueue.Enqueue(inImage);
                    // Because markers equal _numberBadTeeth, this waits for nine real frames
                    // whatever the marker count: with two markers capacity is 11 and the middle
                    // index is 5.
                    var capacity = DesiredGoodTeeth + _numberBadTeeth;
                    if (_imageQueue.Count < capacity)
                    {
                        return;
                    }

                    // Takes the middle entry; if that is a marker, the next entry is tried, then
                    // the previous one. With capacity 9 the indices tried are 4, 5 and 3.
                    outImage = _imageQueue.ElementAt(capacity / 2);
                    if (outImage == null)
                    {
                        var tempImage = _imageQueue.ElementAt((capacity / 2) + 1);
                        if (tempImage == null)
                            tempImage = _imageQueue.ElementAt((capacity / 2) - 1);

                        outImage = tempImage;
                    }

                    // After a capture the buffer and counter reset, and buffering stays off until
                    // EnableThreshold non-tooth frames have passed.
                    _enableDetection = false;
                    _imageQueue.Clear();
                    _numberBadTeeth = 0;
                }
                else
                {
                    // A tooth frame while buffering is off restarts the gap count, so the required
                    // gap must be consecutive.
                    _numberBadTeeth = 0;
                }
            }
            else
            {
                _numberBadTeeth++;
                if (_enableDetection)
                {
                    // A third marker would exceed MaximumBadTeeth, so the count drops back to two
                    // and entries are dequeued up to and including the oldest marker, restarting
                    // the run after it; the marker added next keeps marker count equal to
                    // _numberBadTeeth.
                    if (_numberBadTeeth > MaximumBadTeeth)
                    {
                        _numberBadTeeth--;
                        while (_imageQueue.Count != 0 && _imageQueue.Dequeue() != null) { }
                    }

                    _imageQueue.Enqueue(null);
                }
                else
                {
                    // Keeps returning until ten consecutive non-tooth frames have been seen; the
                    // tenth re-arms buffering with a zero count.
                    if (_numberBadTeeth < EnableThreshold)
                    {
                        return;
                    }

                    _enableDetection = true;
                    _numberBadTeeth = 0;
                }
            }
        }

        public void ForDexcamDevice(System.Drawing.Bitmap inImage, out System.Drawing.Bitmap outImage)
        {
            if (inImage == null)
                throw new InvalidOperationException($"{nameof(inImage)} can not be null.");

            var emguBgrImage = new Image<Bgr, byte>(inImage).Resize(ScaleFactor, Emgu.CV.CvEnum.Inter.Nearest);

            // Remove black borders from frame
            if (emguBgrImage.Width > 352 && emguBgrImage.Width <= 360)
            {
                // Centres a 352-wide crop: a 360-wide half-scaled frame gives offset 4 and keeps
                // columns 4 to 355.
                int offset = (emguBgrImage.Width - 352) / 2;
                var roi = new System.Drawing.Rectangle(offset, 0, 352, emguBgrImage.Height);
                emguBgrImage = emguBgrImage.Copy(roi);
            }

            var emguGrayImage = emguBgrImage.Convert<Gray, byte>();
            double differenceRatio = -1;

            if (_motionDetection != null)
            {
                // Share of pixels that changed by more than 30 grey levels since the previous
                // frame, rounded to two decimals.
                differenceRatio = _motionDetection.BackgroundSubtractionMethod(emguGrayImage);
            }

            // The count is read before enqueueing, so the stability test runs only once five
            // ratios were already stored; the oldest is then dropped to hold the size at five.
            int currentCount = AssessmentQueue.Count;
            if (currentCount == QueueSize)
            {
                AssessmentQueue.Dequeue();
            }

            AssessmentQueue.Enqueue(differenceRatio);

            if (_acquireNextFrame)
            {
                if (currentCount == QueueSize)
                {
                    // Stable means every stored ratio, the current one included, is at most zero;
                    // since ratios are rounded to two decimals, each of the five frames changed in
                    // only about half a percent of pixels or less.
                    bool stable = true;
                    foreach (double ratio in AssessmentQueue)
                    {
                        if (ratio > 0)
                        {
                            stable = false;
                        }
                    }

                    if (stable)
                    {
                        // The attempt is used up even when HasTooth rejects the frame; another
                        // capture first needs motion above BackgroundSubThreshold.
                        _acquireNextFrame = false;

                        if (HasTooth(emguBgrImage))
                        {
                            outImage = inImage;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Re-arming happens on a frame with over 10% changed pixels; that ratio stays in
                // the history, so five more still frames must follow before the next test.
                if (differenceRatio > BackgroundSubThreshold)
                {
                    _acquireNextFrame = true;
                }
            }

            outImage = null;
        }

        private bool HoughEvaluation(Image<Gray, byte> inImage)
        {
            // Circle radii are sought between 75% and 115% of the smaller half-dimension: a
            // 320x240 input gives centre (160,120) and radii 90 to 138.
            int x = inImage.Size.Width / 2;
            int y = inImage.Size.Height / 2;
            int min = Math.Min(x, y);
            int radiusMin = (int)(min * 0.75);
            int radiusMax = (int)(min * 1.15);
            var cannyThreshold = new Gray(700);
            var circleAccumulatorThreshold = new Gray(50);

            CircleF[] circles = null;

            // Lowers the threshold named cannyThreshold from 700 while it stays at or above 350,
            // by 100 when no circle is found and by 50 when exactly one is, stopping once two or
            // more appear; four empty searches try 700, 600, 500 and 400.
            while (cannyThreshold.Intensity >= 350)
            {
                circles = inImage.HoughCircles(circleAccumulatorThreshold,
                    cannyThreshold,
                    8.0,
                    10.0,
                    radiusMin,
                    radiusMax)[0];

                if (circles.Length >= 2)
                {
                    break;
                }
                if (circles.Length == 0)
                {
                    cannyThreshold.Intensity -= 100;
                }
                else
                {
                    cannyThreshold.Intensity -= 50;
                }
            }

            if (circles == null || circles.Length < 2)
            {
                return false;
            }

            // Only the first two circles are used; their midpoint must lie within 30 pixels of the
            // image centre along either axis, not necessarily both.
            float xsum = circles[0].Center.X + circles[1].Center.X;
            float ysum = circles[0].Center.Y + circles[1].Center.Y;
            float removeDentistHandleX = xsum / 2;
            float removeDentistHandleY = ysum / 2;

            if (Math.Abs(removeDentistHandleX - x) < 30 || Math.Abs(removeDentistHandleY - y) < 30)
            {
                return true;
            }

            return false;
        }

        public bool HasTooth(Image<Bgr, byte> emguBgrImage)
        {
            int width = emguBgrImage.Width;
            int height = emguBgrImage.Height;
            var whiteBalanceImage = WhiteBalance(emguBgrImage);
            // The white-balanced image is scaled to 0..1 in float and converted to Lab; channel 1
            // (a) is set to 255 where it exceeds 1 and 0 elsewhere, then inverted so low-a pixels
            // become 255.
            var emguLabImage = ((whiteBalanceImage.Convert<Bgr, float>() / 255.0).Convert<Lab, float>());
            var emguaChannelThresholdImage = emguLabImage.Split()[1].ThresholdBinary(new Gray(1), new Gray(255));
            var emguInvertaChannelThresholdImage = 255.0 - emguaChannelThresholdImage;

            #region Method 1

            // Closes the inverted mask twice with a 3x3 cross, fills holes, then opens twice with
            // a 5x5 square to remove thin parts before keeping only the largest object.
            Matrix<byte> kernel = new Matrix<byte>(new byte[,] { { 0, 1, 0 }, { 1, 1, 1 }, { 0, 1, 0 } });
            var emguMorphClosedImage = new Image<Gray, byte>(width, height);
            Emgu.CV.CvInvoke.MorphologyEx(emguInvertaChannelThresholdImage.Convert<Gray, byte>(),
                emguMorphClosedImage, Emgu.CV.CvEnum.MorphOp.Close, kernel, new System.Drawing.Point(-1, -1), 2,
                Emgu.CV.CvEnum.BorderType.Default, default(MCvScalar));
            var emguHoleFilledMorphClosedImage = ImageUtility.FillHoles(emguMorphClosedImage);

            var emguMorphOpenedImage = new Image<Gray, byte>(width, height);
            Matrix<byte> kernel2 = new Matrix<byte>(new byte[,] { { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 }, { 1, 1, 1, 1, 1 } });
            Emgu.CV.CvInvoke.MorphologyEx(emguHoleFilledMorphClosedImage, emguMorphOpenedImage, Emgu.CV.CvEnum.MorphOp.Open,
                kernel2, new System.Drawing.Point(-1, -1), 2, Emgu.CV.CvEnum.BorderType.Default, default(MCvScalar));
            var emguObjectOnlyMorphOpenedImage = ImageUtility.FindLargestObject(emguMorphOpenedImage);
            var emguGrayaChannelThresholdImage = emguaChannelThresholdImage.Convert<Gray, byte>();

            // Rejects the frame when the largest low-a object overlaps high-a pixels over more
            // than 3% of the image; for 320x240 that is more than 2304 pixels.
            if ((double)Emgu.CV.CvInvoke.CountNonZero(emguObjectOnlyMorphOpenedImage & emguGrayaChannelThresholdImage) / (width * height) > NormCrossCorrThreshold)
            {
                return false;
            }
            #endregion

            #region Method 2

            // Erodes the inverted mask five times with the 5x5 kernel, keeps the largest remaining
            // object as a mask, and copies only the Lab pixels inside it.
            var emguErodedImage = new Image<Gray, byte>(width, height);
            Emgu.CV.CvInvoke.MorphologyEx(emguInvertaChannelThresholdImage.Convert<Gray, byte>(), emguErodedImage,
                Emgu.CV.CvEnum.MorphOp.Erode, kernel2, new System.Drawing.Point(-1, -1), 5, Emgu.CV.CvEnum.BorderType.Default, default(MCvScalar));
            emguObjectOnlyMorphOpenedImage = ImageUtility.FindLargestObject(emguErodedImage);
            Image<Lab, float> emguCroppedImage = emguLabImage.CopyBlank();
            emguLabImage.Copy(emguCroppedImage, emguObjectOnlyMorphOpenedImage);
            // Within the mask, totalPixels2 counts pixels whose b channel exceeds 1, and
            // lipsPixels2 counts the other mask pixels, since byte subtraction stops at zero.
            var emguCroppedbChannelThresholdImage2 = emguCroppedImage.Split()[2].ThresholdBinary(new Gray(1), new Gray(255)).Convert<Gray, byte>();
            int totalPixels2 = Emgu.CV.CvInvoke.CountNonZero(emguCroppedbChannelThresholdImage2);
            int lipsPixels2 = Emgu.CV.CvInvoke.CountNonZero(emguObjectOnlyMorphOpenedImage - emguCroppedbChannelThresholdImage2);
            if (lipsPixels2 < 0)
                return false;

            // Rejects the frame when b-positive pixels are fewer than 0.3 times the rest of the
            // mask: 300 against 1200 gives 0.25 and fails.
            double ratio = (double)totalPixels2 / lipsPixels2;
            if (ratio < 0.3)
            {
                return false;
            }
            #endregion

            return true;
        }
        
        public Image<Bgr, byte> WhiteBalance(Image<Bgr, byte> emguBgrImage)
        {
            var emguImageAverage = emguBgrImage.GetAverage();
            // Each channel is scaled so its mean moves to the average of the three channel means,
            // raised to at least 128; means B=100, G=120, R=140 give target 128 and gains 1.28,
            // about 1.07 and about 0.91.
            double averageBgr = Math.Max(((emguImageAverage.Blue + emguImageAverage.Green + emguImageAverage.Red) / 3), 128);
            var averageParameters = new[] { averageBgr / emguImageAverage.Blue, averageBgr / emguImageAverage.Green, averageBgr / emguImageAverage.Red };

            var emguBgrChannelImages = emguBgrImage.Split();
            // Scaled channels are stored as bytes again, so brightened values are limited to the
            // byte range.
            var b = (emguBgrChannelImages[0] * averageParameters[0]).Convert<Gray, byte>();
            var g = (emguBgrChannelImages[1] * averageParameters[1]).Convert<Gray, byte>();
            var r = (emguBgrChannelImages[2] * averageParameters[2]).Convert<Gray, byte>();

            var emguWhiteBalanceImage = new Image<Bgr, byte>(emguBgrImage.Size);

            // Channels are merged back in B, G, R order to match the input layout.
            using (var emguWhiteBalanceImageChannels = new VectorOfMat(b.Mat, g.Mat, r.Mat))
            {
                Emgu.CV.CvInvoke.Merge(emguWhiteBalanceImageChannels, emguWhiteBalanceImage);
            }
            return emguWhiteBalanceImage;
        }

        private Image<Lab, float> ConvertBgr2Lab(Image<Bgr, byte> emguBgrImage)
        {
            int width = emguBgrImage.Width;
            int height = emguBgrImage.Height;
            int totalPixels = width * height;

            Image<Bgr, float> emguBgrScaledImage = emguBgrImage.Convert<Bgr, float>() / 255.0;
            var emgu_Xyz_image = new Image<Lab, float>(width, height);
            var emguXyzImageClosedWorld = new Image<Lab, float>(width, height);

            using (Matrix<float> emguSignalImageMatrix = new Matrix<float>(3, totalPixels))
            {
                // Rows are filled in reverse channel order, red in row 0 and blue in row 2, so a
                // single matrix product applies the 3x3 colour matrix to every pixel; each row
                // holds one channel flattened row by row.
                emguBgrScaledImage[0].Mat.Reshape(1, 1).CopyTo(emguSignalImageMatrix.GetRow(2));
                emguBgrScaledImage[1].Mat.Reshape(1, 1).CopyTo(emguSignalImageMatrix.GetRow(1));
                emguBgrScaledImage[2].Mat.Reshape(1, 1).CopyTo(emguSignalImageMatrix.GetRow(0));

                var emguRgb2XyzMatrix = new Matrix<float>(new[,] { { 0.412453f, 0.35758f, 0.180423f },
                                                            { 0.212671f, 0.71516f, 0.072169f },
                                                            { 0.019334f, 0.119193f, 0.950227f } });
                Matrix<float> xyzImageMatrix = emguRgb2XyzMatrix.Mul(emguSignalImageMatrix);

                // D65 Illuminance
                var x = xyzImageMatrix.GetRow(0).Reshape(1, height) / 0.950456;
                var y = xyzImageMatrix.GetRow(1).Reshape(1, height);
                var z = xyzImageMatrix.GetRow(2).Reshape(1, height) / 1.088754;

                using (var emguXyzImageChannels = new VectorOfMat(x.Mat, y.Mat, z.Mat))
                {
                    Emgu.CV.CvInvoke.Merge(emguXyzImageChannels, emgu_Xyz_image);
                }

                // The mask is 1.0 where a normalised value exceeds 0.008856 and 0.0 elsewhere;
                // with its complement emguXyzImageOpenWorld it chooses, per pixel, between the
                // cube-root term and the linear term in the sums below.
                Emgu.CV.CvInvoke.Threshold(emgu_Xyz_image, emguXyzImageClosedWorld, 0.008856, 1.0, Emgu.CV.CvEnum.ThresholdType.Binary);
            }

            var emguXyzImageOpenWorld = 1.0 - emguXyzImageClosedWorld;
            var emguXyzCubedImage = new Image<Lab, float>(width, height);
            Emgu.CV.CvInvoke.Pow(emgu_Xyz_image, 1.0 / 3.0, emguXyzCubedImage);

            var emguYClosedWorldImage = emguXyzImageClosedWorld.Split()[1];
            var emguYOpenWorldImage = emguXyzImageOpenWorld.Split()[1];
            var emguY1ThirdImage = emguXyzCubedImage.Split()[1];
            var emgu_Lab_image_l = (emguYClosedWorldImage.Mul((116.0 * emguY1ThirdImage) - 16.0)) + (emguYOpenWorldImage.Mul(emguYClosedWorldImage * 903.3));

            var emgu_Xyz_scaled_image = (emguXyzImageClosedWorld.Mul(emguXyzCubedImage) + emguXyzImageOpenWorld.Mul((7.787 * emgu_Xyz_image) + (0.137931034483))).Split();
            var emgu_Lab_image_a = 500.0 * (emgu_Xyz_scaled_image[0] - emgu_Xyz_scaled_image[1]);
            var emgu_Lab_image_b = 200.0 * (emgu_Xyz_scaled_image[1] - emgu_Xyz_scaled_image[2]);
            var emgu_Lab_image = new Image<Lab, float>(width, height);

            using (var emgu_Lab_image_channels = new VectorOfMat(emgu_Lab_image_b.Mat, emgu_Lab_image_a.Mat, emgu_Lab_image_l.Mat))
            {
                Emgu.CV.CvInvoke.Merge(emgu_Lab_image_channels, emgu_Lab_image);
            }

            return emgu_Lab_image;
        }
    }
}
