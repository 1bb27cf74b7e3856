/*
 * Static binary-mask helpers used by the detection code: morphology wrappers that work on a clone,
 * and contour-based operations that draw filled white shapes onto a black image the same size as
 * the input. FillHoles, FindLargestObject and RemoveSmallObjects retrieve contours as a tree, so
 * holes appear as inner contours and are treated like outer ones.
 */
namespace CariVu.Algorithm.Utility
{
    public class ImageUtility
    {
        public static Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> Dilate(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> image, int kernel)
        {
            // The integer is passed as the iteration count of a default 3x3 dilation, applied to a
            // copy so the argument keeps its pixels.
            return image.Clone().Dilate(kernel);
        }

        public static Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> Erode(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> image, int kernel)
        {
            // Works like Dilate, but erodes the copy the given number of times.
            return image.Clone().Erode(kernel);
        }

        public static Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> FillHoles(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> binaryImage)
        {
            var white = new Emgu.CV.Structure.Gray(255);
            var resultImage = binaryImage.CopyBlank();

            using (var hierarchy = new Emgu.CV.Mat())
            {
                using (var contours = new Emgu.CV.Util.VectorOfVectorOfPoint())
                {
                    // Drawing every contour filled paints each outer boundary solid; inner
                    // contours lie within it, so every enclosed hole ends up white.
                    Emgu.CV.CvInvoke.FindContours(binaryImage.Clone(), contours, hierarchy, Emgu.CV.CvEnum.RetrType.Tree, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxNone);

                    int contourCount = contours.Size;
                    for (int i = 0; i != contourCount; i++)
                    {
                        resultImage.Draw(contours[i].ToArray(), white, -1);
                    }
                }
            }

            return resultImage;
        }

        public static Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> FindLargestObject(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> binaryImage)
        {
            var white = new Emgu.CV.Structure.Gray(255);
            var resultImage = binaryImage.CopyBlank();
            double max = 0;

            Emgu.CV.Util.VectorOfPoint maxContour = null;
            using (var hierarchy = new Emgu.CV.Mat())
            {
                using (var contours = new Emgu.CV.Util.VectorOfVectorOfPoint())
                {
                    Emgu.CV.CvInvoke.FindContours(binaryImage, contours, hierarchy, Emgu.CV.CvEnum.RetrType.Tree, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxNone);

                    int contourCount = contours.Size;
                    for (int i = 0; i != contourCount; i++)
                    {
                        var contour = contours[i];
                        double area = Emgu.CV.CvInvoke.ContourArea(contour, false);
                        // The strict comparison keeps the first of several equal-area contours,
                        // and zero-area contours are never chosen; if no contour has positive
                        // area, the result stays all black. Points are copied because the contour
                        // vector is disposed before drawing.
                        if (area > max)
                        {
                            max = area;

                            if (maxContour == null) { maxContour = new Emgu.CV.Util.VectorOfPoint(); }
                            maxContour.Clear();
                            maxContour.Push(contour.ToArray());
                        }
                    }
                }
            }

            if (maxContour != null)
            {
                resultImage.Draw(maxContour.ToArray(), white, -1);
            }

            return resultImage;
        }

        public static Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> RemoveSmallObjects(Emgu.CV.Image<Emgu.CV.Structure.Gray, System.Byte> binaryImage)
        {
            var resultImage = binaryImage.CopyBlank();
            var contoursVector = new Emgu.CV.Util.VectorOfVectorOfPoint();

            using (var mat = new Emgu.CV.Mat())
            {
                Emgu.CV.CvInvoke.FindContours(binaryImage, contoursVector, mat, Emgu.CV.CvEnum.RetrType.Tree, Emgu.CV.CvEnum.ChainApproxMethod.ChainApproxNone);

                int size = contoursVector.Size;
                if (size > 0)
                {
                    var contourAreas = new System.Collections.Generic.List<double>();
                    for (int i = 0; i != size; ++i)
                    {
                        contourAreas.Add(Emgu.CV.CvInvoke.ContourArea(contoursVector[i], false));
                    }

                    // Keeps contours whose area is at least the mean of all contour areas, inner
                    // ones included: areas 10, 20 and 90 give a mean of 40, so only the area-90
                    // contour is drawn. With no contours the result stays blank.
                    var averageContourArea = System.Linq.Enumerable.Average(contourAreas);
                    for (int i = 0; i != size; ++i)
                    {
                        if (contourAreas[i] >= averageContourArea)
                        {
                            resultImage.Draw(contoursVector[i].ToArray(), new Emgu.CV.Structure.Gray(255), -1);
                        }
                    }
                }
            }

            return resultImage;
        }
    }
}
