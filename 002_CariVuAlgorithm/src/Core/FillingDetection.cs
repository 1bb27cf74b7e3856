/*
 * Turns a grayscale image into a binary mask of solid regions outlined by edges. After a 17-pixel
 * median blur, pixels at or below 51 are zeroed, Canny edges of the result are dilated, closed
 * outlines are filled, and the fill is eroded seven times. The returned mask is that fill dilated
 * seven times and then median-smoothed with a 3-pixel window.
 */
#region Using

using ImageUtility = CariVu.Algorithm.Utility.ImageUtility;

#endregion

namespace CariVu.Algorithm.Core
{
    public class FillingDetection
    {
        private const int Threshold = 51;

        private const int BorderMargin = 5;

        private const int CannyThreshold = 100;

        private const int CannyThresholdLinking = 100;

        public static Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> Run(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> grayImage)
        {
            var width = grayImage.Width;
            var height = grayImage.Height;
            var smoothMedianImage = grayImage.SmoothMedian(17);
            // A one-pixel edge dilated once is only a few pixels wide, so seven erosions remove
            // edge strands that enclosed no area; the final dilation by the same count restores
            // the size of the regions that remain.
            var foreground = ImageUtility.Erode(ImageUtility.FillHoles(ImageUtility.Dilate(smoothMedianImage.ThresholdToZero(new Emgu.CV.Structure.Gray(Threshold)).Canny(CannyThreshold, CannyThresholdLinking), 1)), 7);
            var resultImage = grayImage.CopyBlank();

            using (var hierarchy = new Emgu.CV.Mat())
            {
                using (var contours = new Emgu.CV.Util.VectorOfVectorOfPoint())
                {
                    Emgu.CV.CvInvoke.FindContours(foreground.Clone(), contours, hierarchy, Emgu.CV.CvEnum.RetrType.External, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxNone);

                    int contourCount = contours.Size;
                    for (int contourIndex = 0; contourIndex != contourCount; contourIndex++)
                    {
                        var add = true;
                        var contourPoints = contours[contourIndex].ToArray();

                        foreach (var point in contourPoints)
                        {
                            if (point.X < BorderMargin || point.Y < BorderMargin || point.X > width - BorderMargin || point.Y > height - BorderMargin)
                            {
                                add = false;
                                break;
                            }

                            if (smoothMedianImage.Data[point.Y, point.X, 0] > Threshold)
                            {
                                add = false;
                                break;
                            }
                        }

                        if (add)
                            resultImage.Draw(contourPoints, new Emgu.CV.Structure.Gray(255), -1);
                    }
                }
            }

            return ImageUtility.Dilate(foreground, 7).SmoothMedian(3);
        }
    }
}
