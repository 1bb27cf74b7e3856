using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace CariVu.Algorithm.Core
{
    /// <summary>
    /// Active contour that fits a closed ring of points to edges in a gradient image, starting from
    /// an ellipse inscribed in the given rectangle.
    /// </summary>
    public class EdgeDetection
    {
        #region PRIVATE CONSTANTS

        /// <summary>
        /// Number of iterations.
        /// </summary>
        private const int NumIterations = 30;

        /// <summary>
        /// Threshold for gradient magnitude.
        /// </summary>
        private const int GradThreshold = 20;

        /// <summary>
        /// Maximum search distance along normal.
        /// </summary>
        private const int SearchDistance = 100;

        /// <summary>
        /// Normal subsampling value.
        /// </summary>
        private const double NormalSubsample = 1.0;

        /// <summary>
        /// Maximum displacement amount.
        /// </summary>
        private const double DispMax = 20.0;

        /// <summary>
        /// Alpha value for Deriche Gradient Filter.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Alpha >0 real ,usually 0.5<Alpha<2
        /// </para>
        /// <para>
        /// smaller Alpha,larger filter,stronger smoothing effect
        /// </para> 
        /// </remarks>
        /// <seealso cref="System.Windows.Vector"/>
        private const double Alpha = 0.5;

        /// <summary>
        /// Number of snake points.
        /// </summary>
        private const int PointNumber = 100;

        /// <summary>
        /// Image subsample value
        /// </summary>
        private const int ImageSubsample = 1;

        /// <summary>
        /// Count of points that have no gradient
        /// </summary>
        private const int NoGradientCount = 0;

        /// <summary>
        /// Desired gaussian filter radius.
        /// </summary>
        /// <seealso cref="indent in curve when two points are too far apart"/>
        private const double DesiredGaussianRadius = 6.0;
		
        #endregion

        #region PRIVATE FIELDS

        /// <summary>
        /// Whether to use the maxium magnitude or first greta magnitude.
        /// </summary>
        /// <seealso cref="see the ComputeDisplacement()"/>
        private readonly bool _maxGradMag;

        /// <summary>
        /// Displacement array
        /// </summary>
        private Vector[] _deplace;

        /// <summary>
        /// Normalized Gaussian radius of snake points.
        /// </summary>
        private double _gaussianRadius;

        /// <summary>
        /// Grayscale image of gradient information
        /// </summary>
        private Image<Gray, byte> _gradientImage;

        /// <summary>
        /// Image height of processed bitmap.
        /// </summary>
        private int _height;

        /// <summary>
        /// Normal vectors.
        /// </summary>
        private Vector[] _normals;

        /// <summary>
        /// Snake's points.
        /// </summary>
        private Point[] _points;

        /// <summary>
        /// Stop iteration flag.
        /// </summary>
        private bool _stopIteration;

        /// <summary>
        /// Image width of processed bitmap.
        /// </summary>
        private int _width;

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Process Snake operation.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="roi">The region of interest.</param>
        public List<Point> ProcessSnake(System.Drawing.Bitmap image, Rect roi)
        {
            // Must be set before the arrays below are sized, because every loop and index in this
            // class is bounded by this count.
            _npt = PointNumber;
            _width = image.Width;
            _height = image.Height;

            //Initialize arrays.
            _points = new Point[_npt];
            _normals = new Vector[_npt];
            _deplace = new Vector[_npt];

            // Reset on each call because NewPositions may shrink the radius and set the stop flag
            // during an earlier run.
            _gaussianRadius = DesiredGaussianRadius;
            _stopIteration = false;

            //initialize roi
            InitRoi(roi);

            //initialize grad image for displacement calculation
            _gradientImage = Grad2DDeriche(new Image<Gray, byte>(image), Alpha);

            //iteration
            for (var i = 0; i < NumIterations; i++)
            {
                // After the stop flag is set, later passes still move the points but skip
                // resampling.
                ProcessIteration(i);
            }

            // Returns a copy, so later calls do not change a list already handed out.
            return new List<Point>(_points);
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Initialize roi.
        /// </summary>
        /// <param name="roiRect"></param>
        private void InitRoi(Rect roiRect)
        {
            // transform the rect to ellipse
            double
                x0 = roiRect.X + roiRect.Width / 2.0,
                y0 = roiRect.Y + roiRect.Height / 2.0,
                xr = roiRect.Width / 2.0,
                yr = roiRect.Height / 2.0,
                angle = 2 * Math.PI / _npt,
                angleCurrent = 2 * Math.PI;

            // init snake points
            for (var i = 0; i < _npt; i++)
            {
                // The angle falls from 2π in steps of 2π/_npt, so the points go round in one fixed
                // direction, and the normals used later follow from that order.
                _points[i].X = x0 + xr * Math.Cos(angleCurrent);
                _points[i].Y = y0 + yr * Math.Sin(angleCurrent);
                // Normals and displacements start at zero, so no point moves before the first
                // normal pass.
                _normals[i] = new Vector();
                _deplace[i] = new Vector();
                // Example: with 100 points each step is 2π/100 ≈ 0.0628 rad.
                angleCurrent -= angle;
            }

            //init resample
            Resample(true);
        }

        /// <summary>
        /// Process the iteration.
        /// </summary>
        /// <param name="iteration"></param>
        private void ProcessIteration(int iteration)
        {
            #region calculate normal
            // The first two and last two neighbours wrap around because the contour is closed, so
            // at least three points are needed.
            if (iteration != -1)
            {
                _normals[0] = ComputeNormal(_points[_npt - 1], _points[1]);
                _normals[_npt - 1] = ComputeNormal(_points[_npt - 2], _points[0]);
                for (var j = 1; j < _npt - 1; j++)
                {
                    _normals[j] = ComputeNormal(_points[j - 1], _points[j + 1]);
                }
            } 
#endregion

            // for each point
            var forceA = new double[_npt];
            var gradientFound = new bool[_npt];
            // Each index writes only its own slot of _deplace, forceA and gradientFound, so the
            // parallel writes do not collide.
            Parallel.For(0, _npt, i =>
            {
                Vector vec2 = ComputeDisplacement(i, DispMax, out gradientFound[i]);
                double magnitude = Math.Sqrt(vec2.X * vec2.X + vec2.Y * vec2.Y);

                // Caps movement at DispMax while keeping direction. For example, a raw shift of 50
                // is scaled by 20/50 down to length 20.
                if (magnitude > DispMax)
                {
                    _deplace[i] = Vector.Multiply(vec2, DispMax / magnitude);
                    magnitude = DispMax;
                }
                else
                {
                    _deplace[i] = vec2;
                }

                forceA[i] = magnitude;
            });
            // Stop check comes after moving, so the pass that sets the flag still applies its
            // displacement.
            NewPositions();
            if (_stopIteration)
            {
                return;
            }
            Resample(false);
        }

        /// <summary>
        /// Resample.
        /// </summary>
        /// <param name="init"></param>
        private void Resample(bool init)
        {
            // to guarantee no overflow,change the type to double!!!
            double distMin, distMax;
            // If two points coincide, distMin is 0 and the ratio below becomes infinity or NaN.
            // Infinity still triggers a resample, but NaN does not.
            distMin = double.MaxValue;
            distMax = double.MinValue;
            double totalDist = 0;
            Vector[] distProt = new Vector[_npt];
            double[] sizeV = new double[_npt];

            var ptTmp = new Point[_npt + 1];
            _points.CopyTo(ptTmp, 0);
            // The first point is repeated at the end so the closing segment, last point to first,
            // is measured too.
            ptTmp[_npt] = _points[0];

            var ptCur = ptTmp[0];
            // calc distances and distance stats.(replicate first point at end)
            for (var i = 0; i < _npt; i++)
            {
                var ptNext = ptTmp[i + 1];

                // calculate the (dx,dy) for this segment
                var distVector = Point.Subtract(ptNext, ptCur);
                var dist = Math.Sqrt(distVector.X * distVector.X + distVector.Y * distVector.Y);

                distMin = Math.Min(distMin, dist);
                distMax = Math.Max(distMax, dist);
                totalDist += dist;
                // distProt object to be used if resampling is necessary.
                // saves recalculation of the distances in the resample() routine.
                sizeV[i] = dist;
                distProt[i] = distVector;

                ptCur = ptNext;
            }

            // Resamples only when the longest segment is more than 1.5 times the shortest, unless
            // this is the initial pass, which always resamples.
            if (!(distMax / distMin > 1.5) || !IterationResample)
            {
                if (!init)
                {
                    return;
                }
            }
            var averageLen = totalDist / _npt;

            // unequal spacing of snake points, try to resample
            var currLen = averageLen;   // first update to null the accumulator.
            // Point 0 is never moved, and the others are placed at equal arc length from it along
            // the old polyline.
            var k = 1;  // next free point position.
            // for each segment in the original (gestalt) snake
            for (var i = 0; i < _npt; i++)
            {
                // while ask for a right point, go continue to another segment
                while (currLen < sizeV[i])
                {
                    // update values
                    var unit = currLen / sizeV[i];
                    // Rounding can ask for more than _npt points, and this bound keeps writes
                    // inside the array.
                    if (k >= _npt)
                    {
                        break;
                    }

                    // The new point is placed at fraction `unit` along segment i, measured from
                    // its start ptTmp[i].
                    _points[k++] = Vector.Add(Vector.Multiply(distProt[i], unit), ptTmp[i]);

                    currLen += averageLen;
                }

                // reset currLen to remaining distance along next dist, or overshoot
                currLen -= sizeV[i];

                if (k >= _npt)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Calculate Gaussian 1D kernel.
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private static double[] Calculate1DGaussianKernel(double radius, out int size)
        {
            // The kernel covers ±3σ and is always odd, so it has a centre tap. For example, radius
            // 6 gives 18*2+1 = 37 taps.
            size = ((int)Math.Ceiling(radius * 3)) * 2 + 1;
            var res = new double[size];
            var sum = 0.0;
            var center = size / 2;
            // Only radius ≤ 0 yields size 1; the identity kernel then leaves the input unchanged.
            if (size == 1)
            {
                return new double[] { 1 };
            }
            double constant = 1 / (Math.Sqrt(2 * Math.PI) * radius);
            for (var i = 0; i < size; i++)
            {
                var dis = (i - center) * (i - center);
                res[i] = constant * Math.Exp(-dis / (2 * radius * radius));
                sum += res[i];
            }
            // Taps are rescaled to sum to 1 so smoothing does not shrink or grow the contour.
            var sumF = 1.0 / sum;
            for (var i = 0; i < size; i++)
            {
                res[i] *= sumF;
            }
            return res;
        }

        /// <summary>
        /// Calculate new points.
        /// </summary>
        private void NewPositions()
        {
            // calculate 1d gaussian kerkel
            int size;
            var kernel = Calculate1DGaussianKernel(_gaussianRadius, out size);
            // The kernel wraps around the ring, so its half-width must not exceed the point count.
            // In that case the radius is cut to (_npt-1)/6 and iteration stops after this pass.
            if (size / 2 > _npt)
            {
                _stopIteration = true;
                _gaussianRadius = (_npt - 1) / 6.0;
                kernel = Calculate1DGaussianKernel(_gaussianRadius, out size);
            }
            // When enabled, the displacements are smoothed and added to the points; otherwise the
            // displaced positions themselves are smoothed, which also pulls the shape inward.
            if (_displacementSmooth)
            {
                // expand dis arrays, with points on other end
                var dis = new Vector[_npt + size - 1];
                for (var i = 0; i < size / 2; i++)
                {
                    // Padding is circular: the tail of the ring goes before the start and the head
                    // after the end. This requires size/2 ≤ _npt.
                    dis[i] = _deplace[_npt - size / 2 + i];
                }
                for (var i = 0; i < size / 2; i++)
                {
                    dis[_npt + size / 2 + i] = _deplace[i];
                }
                for (var i = 0; i < _npt; i++)
                {
                    dis[i + size / 2] = _deplace[i];
                }
                // convolution with guassian
                for (var i = 0; i < _npt; i++)
                {
                    var vec = new Vector();
                    var p = 0;
                    for (var j = i; j < i + size; j++)
                    {
                        vec = Vector.Add(vec, Vector.Multiply(dis[j], kernel[p]));
                        p++;
                    }
                    // Entry i+size/2 is the centre tap, so point i takes a weighted mix of its own
                    // displacement and those of its neighbours on both sides.
                    _points[i] = Point.Add(_points[i], vec);
                }
                return;
            }
            // expand point arrays, with points on other end
            var ptsExpanded = new Point[_npt + size - 1];
            for (var i = 0; i < size / 2; i++)
            {
                ptsExpanded[i] = Point.Add(_points[_npt - size / 2 + i], _deplace[_npt - size / 2 + i]);
            }
            for (var i = 0; i < size / 2; i++)
            {
                ptsExpanded[_npt + size / 2 + i] = Point.Add(_points[i], _deplace[i]);
            }
            for (var i = 0; i < _npt; i++)
            {
                ptsExpanded[i + size / 2] = Point.Add(_points[i], _deplace[i]);
            }
            // convolution with guassian
            for (var i = 0; i < _npt; i++)
            {
                var pt = new Point();
                var p = 0;
                for (var j = i; j < i + size; j++)
                {
                    pt.X += ptsExpanded[j].X * kernel[p];
                    pt.Y += ptsExpanded[j].Y * kernel[p];
                    p++;
                }
                _points[i] = pt;
            }
        }

        /// <summary>
        /// Get pixel value though bilinear interpolation.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static double GetInterpolatedPixel(byte[,,] image, double x, double y)
        {
            // x,y is your x and y coordinate.
            var integerX = (int)x;
            // Truncation equals floor only for non-negative coordinates, and callers keep x and y
            // ≥ 0.
            var integerY = (int)y;
            var dx = x - integerX;
            var dy = y - integerY;

            // get integer coordinate value pixels
            var color11 = image[integerY, integerX, 0];
            // Reads one pixel right and one below, so x must be ≤ width-2 and y ≤ height-2.
            // ComputeDisplacement enforces this with maxX and maxY.
            var color12 = image[integerY, integerX + 1, 0];
            var color21 = image[integerY + 1, integerX, 0];
            var color22 = image[integerY + 1, integerX + 1, 0];

            // bilinear interpolate
            var color1 = ((1 - dx) * color11) + (dx * color12);
            var color2 = ((1 - dx) * color21) + (dx * color22);
            return ((1 - dy) * color1) + (dy * color2);
        }

        /// <summary>
        /// Calculate displacement.
        /// </summary>
        /// <param name="num">The number.</param>
        /// <param name="edgeThreshold">The edge Threshold.</param>
        /// <param name="gradFound"></param>
        /// <returns></returns>
        private Vector ComputeDisplacement(int num, double edgeThreshold, out bool gradFound)
        {
            // The profile has 2*SearchDistance+1 samples, with index SearchDistance being the
            // point itself. Index k corresponds to a step of k-SearchDistance along the unit
            // normal.
            var smoothedImageData = _gradientImage.Data;

            // for results
            gradFound = true;

            // for profile
            var prol = new double[SearchDistance * 2 + 1];

            // get data from current snake config
            var ptTemp = _points[num];
            var vecNormal = _normals[num];

            // make sure normal is not crossing edge.
            var maxY = (double)_height - 2;
            var maxX = (double)_width - 2;

            // ki == 0
            // make first half of profile : go forwards from point
            long kk = 0;
            // Indexes SearchDistance down to 0 take steps 0, -1, -2, and so on. If the walk stops
            // at the image border, the remaining entries stay 0 and act as no edge.
            for (var k = SearchDistance; k >= 0; k--)
            {
                var ptCurrent = Vector.Add(Vector.Multiply(vecNormal, kk), ptTemp);
                double y = ptCurrent.Y;
                double x = ptCurrent.X;
                if (x < 0 || x > maxX || y < 0 || y > maxY)
                {
                    break;
                }
                prol[k] = GetInterpolatedPixel(smoothedImageData, x, y);

                kk--;
            }

            // make 2nd half of profile : go backwards
            kk = 1;
            // Indexes above the centre take steps +1, +2, and so on along the normal.
            for (var k = SearchDistance + 1; k < SearchDistance * 2 + 1; k++)
            {
                var ptCurrent = Vector.Add(Vector.Multiply(vecNormal, kk), ptTemp);
                double y = ptCurrent.Y;
                double x = ptCurrent.X;
                if (x < 0 || x > maxX || y < 0 || y > maxY)
                {
                    break;
                }
                prol[k] = GetInterpolatedPixel(smoothedImageData, x, y);

                kk++;
            }

            var dis = 0.0;
            var center = SearchDistance;

            // go through profile, define displace
            if (_maxGradMag)
            {
                var gradMax = double.MinValue;
                // Scans 1 to 2*SearchDistance-2, so the last two samples are never picked. For
                // ties, the first strongest local maximum wins.
                for (var k = 1; k < SearchDistance * 2 - 1; k++)
                {
                    // pixel is edge pixel, if:
                    // greater than previous and next pixel, and
                    // greater than edge threshold
                    if ((prol[k] >= edgeThreshold) && (prol[k] >= prol[k - 1]) && (prol[k] >= prol[k + 1]) && prol[k] > gradMax)
                    {
                        gradMax = prol[k];
                        dis = (k - center) * 1;
                    }
                }
            }
            else
            {
                // Searches outward in alternating order, +k then -k, so the closest local maximum
                // at or above the threshold wins, and the positive side wins ties.
                var k = 0;
                for (; k < center - 1; k++)
                {
                    var kg = center + k;

                    if ((prol[kg] >= edgeThreshold) && (prol[kg] >= prol[kg - 1]) && (prol[kg] >= prol[kg + 1]))
                    {
                        dis = k * 1;
                        break;
                    }
                    kg = center - k;
                    if ((prol[kg] >= edgeThreshold) && (prol[kg] >= prol[kg - 1]) && (prol[kg] >= prol[kg + 1]))
                    {
                        dis = -k * 1;
                        break;
                    }
                }
                // Reaching the end means no edge was found, so dis stays 0 and the point does not
                // move in this pass.
                if (k == center - 1)
                {
                    // gradFound here means that no point along the whole 
                    // displacement gradient is larger than 20
                    // -- meaning that we can have an early stopping 
                    // condition if too many points don't have gradient that's large enough
                    gradFound = false;
                }
            }
            // Adds no extra scaling beyond the unit normal, so the shift in pixels equals the
            // number of profile steps.
            return Vector.Multiply(vecNormal, dis);
        }

        /// <summary>
        /// Calculate the unit vector normal to the current position
        /// --point before, and point avfter the current point 
        /// as a reference vector.
        /// </summary>
        /// <param name="beforePoint"></param>
        /// <param name="afterPoint"></param>
        /// <returns></returns>
        private static Vector ComputeNormal(Point beforePoint, Point afterPoint)
        {
            var vecResult = new Vector();
            var vecAB = Point.Subtract(afterPoint, beforePoint);

            var magnitude = Math.Sqrt(vecAB.X * vecAB.X + vecAB.Y * vecAB.Y);
            // If the two neighbours coincide, the normal is zero and the point cannot move in this
            // pass.
            if (magnitude > 0)
            {
                magnitude = 1.0 / magnitude;
                // Rotates the chord direction by 90°, giving (-dy, dx). The side it points to
                // depends on the order of the points.
                vecResult.X = -vecAB.Y * magnitude;
                vecResult.Y = vecAB.X * magnitude;
            }

            return vecResult;
        }

        /// <summary>
        /// Gradient is calculated using gaussian and sobel models.
        /// </summary>
        /// <param name="inImage"></param>
        /// <param name="smooth"></param>
        /// <returns></returns>
        private static Image<Gray, byte> GradSobel(Image<Gray, byte> inImage, int smooth)
        {
            var convertedImage = inImage.Convert<Gray, float>();

            var gaussianImage = convertedImage.SmoothGaussian(smooth);

            var sobelX = gaussianImage.Sobel(1, 0, -1);

            var sobelY = gaussianImage.Sobel(0, 1, -1);

            var sobelXPow = sobelX.Pow(2.0);
            var sobelYPow = sobelY.Pow(2.0);

            var sobelAdd = sobelXPow.Add(sobelYPow);

            var result = new Image<Gray, float>(inImage.Size);

            CvInvoke.Sqrt(sobelAdd, result);

            return result.Convert<Gray, byte>();
        }

        /// <summary>
        /// Calculate the normalized Gradient using Deriche model.
        /// </summary>
        /// <param name="inImage"></param>
        /// <param name="alpha"></param>
        /// <returns></returns>
        private static Image<Gray, byte> Grad2DDeriche(Image<Gray, byte> inImage, double alpha)
        {
            var width = inImage.Width;
            var height = inImage.Height;

            var res = new byte[height * width];

            // Pads 6 pixels on every side with copies of the border so the recursive filters start
            // from steady values.
            var wlines = height + 12;
            var wcolumns = width + 12;
            // add n=6 on the four boarders from both left and right 

            var sizetotal = wlines * wcolumns;

            var ad1 = (float)-Math.Exp(-alpha);
            var an3 = (float)Math.Exp(-alpha);

            var nfGrx = new float[sizetotal];
            var nfGry = new float[sizetotal];

            var orig = new float[sizetotal];
            var temp = new float[sizetotal];

            #region create margin using n=6
            var val = 0.0f;

            var orgdata = inImage.Data;

            // Copies the first and last image rows into the top and bottom margins.
            for (var i = 0; i < width; i++)
            {
                val = orgdata[0, i, 0];
                for (var j = 0; j < 6; j++)
                {
                    orig[j * wcolumns + i + 6] = val;
                }
                val = orgdata[height - 1, i, 0];
                for (var j = 0; j < 6; j++)
                {
                    orig[(j + 6 + height) * wcolumns + i + 6] = val;
                }
            }

            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    orig[(i + 6) * wcolumns + j + 6] = orgdata[i, j, 0];
                }
            }

            // Runs after the rows are filled, so the left and right margin copies also fill the
            // corners.
            for (var i = 0; i < wlines; i++)
            {
                val = orig[6 + i * wcolumns];
                for (var j = 0; j < 6; j++)
                {
                    orig[j + i * wcolumns] = val;
                }
                val = orig[6 + width - 1 + i * wcolumns];
                for (var j = 0; j < 6; j++)
                {
                    orig[j + 6 + width + i * wcolumns] = val;
                }
            }
            #endregion

            // convolution,and parallel process
            Parallel.For(0, wlines, j =>
            {
                var xm1 = new float[wcolumns];
                var xp1 = new float[wcolumns];

                var k = j * wcolumns;
                xm1[0] = 0;
                var l = k + 1;
                for (var i = 1; i < wcolumns; i++)
                {
                    xm1[i] = 1f * orig[l] - ad1 * xm1[i - 1];
                    l++;
                }

                l = k + wcolumns - 2;
                xp1[wcolumns - 1] = 0; // finite element approach
                temp[l + 1] = xp1[wcolumns - 1] + xm1[wcolumns - 1];

                for (var i = wcolumns - 2; i >= 0; i--)
                {
                    xp1[i] = an3 * orig[l + 1] - ad1 * xp1[i + 1];

                    temp[l] = xm1[i] + xp1[i];
                    l--;
                }
            });

            // convolution,and parallel process
            Parallel.For(0, wcolumns, i =>
            {
                // Y direction first
                var ym1 = new float[wlines];
                var yp1 = new float[wlines];

                var k = i + wcolumns;
                ym1[0] = 0;
                for (var j = 1; j < wlines; j++)
                {
                    ym1[j] = 1f * temp[k - wcolumns] - ad1 * ym1[j - 1];
                    k += wcolumns;
                }

                k = i + (wlines - 2) * wcolumns;

                yp1[wlines - 1] = 0; // finite element approach

                nfGry[k + wcolumns] = ym1[wlines - 1] + yp1[wlines - 1];

                for (var j = wlines - 2; j >= 0; j--)
                {
                    yp1[j] = -1f * temp[k + wcolumns] - ad1 * yp1[j + 1];

                    nfGry[k] = ym1[j] + yp1[j];
                    k -= wcolumns;
                }
            });

            // convolution, and parallel process
            Parallel.For(0, wlines, j =>
            {
                var xm1 = new float[wcolumns];
                var xp1 = new float[wcolumns];

                var k = j * wcolumns;
                var l = k + 1;

                xm1[0] = 0;
                for (var i = 1; i < wcolumns; i++)
                {
                    xm1[i] = 1f * orig[l - 1] - ad1 * xm1[i - 1];
                    l++;
                }
                l = k + wcolumns - 2;
                xp1[wcolumns - 1] = 0; // finite element approach
                temp[l + 1] = xm1[wcolumns - 1] + xp1[wcolumns - 1];

                for (var i = wcolumns - 2; i >= 0; i--)
                {
                    xp1[i] = -1f * orig[l + 1] - ad1 * xp1[i + 1];

                    temp[l] = xm1[i] + xp1[i];
                    l--;
                }

            });

            // convolution, and parallel process
            Parallel.For(0, wcolumns, i =>
            {
                var ym1 = new float[wlines];
                var yp1 = new float[wlines];

                var k = i + wcolumns;  // 0,1
                ym1[0] = 0;
                for (var j = 1; j < wlines; j++)
                {
                    ym1[j] = 1f * temp[k] - ad1 * ym1[j - 1];

                    k += wcolumns; // 0,1
                }

                k = i + (wlines - 2) * wcolumns;

                yp1[wlines - 1] = 0; // finite element approach
                nfGrx[k + wcolumns] = ym1[wlines - 1] + yp1[wlines - 1];

                for (var j = wlines - 2; j >= 0; j--)
                {
                    yp1[j] = an3 * temp[k + wcolumns] - ad1 * yp1[j + 1];

                    nfGrx[k] = ym1[j] + yp1[j];

                    k -= wcolumns;
                }
            });

            // calc norm
            var minResult = float.MaxValue;//initialized the variables that need to retain the largest and smalllest value that have occured so far using largest float numbers.
            var maxResult = float.MinValue;//initialized the variables that need to retain the largest and smalllest value that have occured so far using largest float numbers.

            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    // Only the interior, unpadded pixels are read, so the margins do not affect
                    // the min/max or the output.
                    var ii = j + 6 + (i + 6) * (wcolumns);
                    var value = (float)Math.Sqrt(nfGry[ii] * nfGry[ii] + nfGrx[ii] * nfGrx[ii]);

                    minResult = value < minResult ? value : minResult;
                    maxResult = value > maxResult ? value : maxResult;

                    // temp is reused here and packed at stride width instead of wcolumns. It is
                    // large enough because it is sized for the padded image.
                    temp[j + i * width] = value;//make sure that after this loops ends the temp array will hold the Square(+ve) magnitude at each point of nfGry[] & nfGrx[] arrays.
                }
            }

            // do normalize
            var factor = 255.0f / (maxResult - minResult);
            if (DericheNormal)
            {
                for (var i = 0; i < height * width; i++)
                {
                    res[i] = (byte)((temp[i] - minResult) * factor);
                }
            }
            else
            {
                for (var i = 0; i < width * height; i++)
                {
                    res[i] = (byte)Math.Min(temp[i] / 2.0f, 255);
                }
            }

            // convert result to Image 
            var resultImg = new Image<Gray, byte>(width, height);
            var resultData = resultImg.Data;
            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    resultData[i, j, 0] = res[j + i * width];
                }
            }

            // returns
            return resultImg;
        }
        #endregion

        #region PRIVATE PROPERTIES
        /// <summary>
        /// Whether to smooth displacement.
        /// </summary>
        /// <seealso cref="not in original algorithms"/>
        private readonly bool _displacementSmooth = true;

        /// <summary>
        /// Number of snake points.
        /// </summary>
        private int _npt = PointNumber;

        /// <summary>
        /// Exit snake points recalculation with invalid/improper positions.
        /// </summary>
        private static readonly bool IterationResample = true;

        /// <summary>
        /// Whether to normalize image using Deriche model.
        /// </summary>
        private static readonly bool DericheNormal = true;
        #endregion
    }
}
