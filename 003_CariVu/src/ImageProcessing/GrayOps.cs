/*
 * Builds 256-entry gray lookup tables that map each input level from 0 to 255 to an output level,
 * based on two control points (x1,y1) and (x2,y2). The table is filled in three pieces: a curve
 * from input 0 to a point a quarter of the way from the first control toward the second, a
 * straight line between the two quarter points, and a curve from the second quarter point to input
 * 255. Each curve is a quadratic whose slope matches the straight line where the two meet. When
 * that curve would be steeper than its other end, it is computed with x and y swapped in a scratch
 * table and mapped back by InvertCurvePart.
 */
using System;

namespace CariVu.ImageProcessing
{
    internal class GrayOps
    {
        private const int MinVal = 0;
        private const int MaxVal = 255;
        private const int NumVals = MaxVal - MinVal + 1;

        public static void CreateSplineGrayOp(ref int[] op, int x1, int y1, int x2, int y2)
        {
            // Quarter points use integer division: (64,32) and (192,224) give (96,80) and
            // (160,176). The left curve then runs from (0,0) to (96,80) with (64,32) as its
            // control point, the line joins (96,80) to (160,176), and the right curve ends at
            // (255,255).
            var xm = x1 + (x2 - x1)/4;
            var ym = y1 + (y2 - y1)/4;
            var xp = x2 - (x2 - x1)/4;
            var yp = y2 - (y2 - y1)/4;

            // A falling pair (y1 > y2) builds an inverting table that starts at 255 for input 0
            // and ends at 0 for input 255.
            if (y1 <= y2)
            {
                CreateLeftSpline(ref op, MinVal, MinVal, x1, y1, xm, ym);
                CreateOpLine(ref op, xm, ym, xp, yp);
                CreateRightSpline(ref op, xp, yp, x2, y2, MaxVal, MaxVal);
            }
            else
            {
                CreateLeftSpline(ref op, MinVal, MaxVal, x1, y1, xm, ym);
                CreateOpLine(ref op, xm, ym, xp, yp);
                CreateRightSpline(ref op, xp, yp, x2, y2, MaxVal, MinVal);
            }
        }

        private static int[] CreateOp()
        {
            return new int[NumVals];
        }

        /// <summary>
        /// Fills op from x0 to xm for a curve from (x0,y0) to (xm,ym) bent by the control point
        /// (xp,yp). The end value is written first because CreateCurve fills only up to xm - 1.
        /// </summary>
        private static void CreateLeftSpline(ref int[] op, int x0, int y0, int xp, int yp, int xm, int ym)
        {
            op[xm] = ym;
            // Falls back to a straight line when the span covers at most two levels, or when the
            // control point lies level with an endpoint and outside the span, where no bend can be
            // formed.
            if ((xm - x0 <= 2) || ((xp <= x0) && (yp == y0)) || ((xm <= xp) && (yp == ym)))
            {
                CreateOpLine(ref op, x0, y0, xm, ym);
            }
            else
            {
                // control point (xp,yp) must not be outside the spline triangle
                if (xp <= x0)
                {
                    // Clamping into the open range between x0 and xm keeps both slope denominators
                    // non-zero; xm - x0 is above 2 here, so x0 + 1 stays below xm - 1.
                    xp = x0 + 1;
                }
                if (xm <= xp)
                {
                    xp = xm - 1;
                }

                double y0i;
                double y1i;
                CompInclination(x0, y0, xp, yp, out y0i);
                CompInclination(xp, yp, xm, ym, out y1i);

                // When the end slope is no steeper than the start slope, the curve can be written
                // as y = a·t² + b·t + y0 with t = x/x1. CompLeftFactors picks a and b so that the
                // curve reaches the end point at t = 1 with the control-to-end slope, joining the
                // straight middle segment smoothly.
                if (Math.Abs(y1i) <= Math.Abs(y0i))
                {
                    var x1 = xm - x0;
                    var y1 = ym - y0;

                    double xa;
                    double xb;
                    CompLeftFactors(x1, y1, y1i, out xa, out xb);

                    CreateCurve(ref op, x0, y0, x1, xa, xb);
                }
                else
                {
                    int[] opInv1;

                    // inverse spline with swapped x- and y-values, converted back to yx-curve
                    if (y0 <= ym)
                    {
                        // Swapping the axes turns a steep curve into a shallow one, and the
                        // scratch table is indexed by output level. A falling curve is built as a
                        // right spline from its end point, so the swapped x still increases along
                        // it.
                        opInv1 = CreateOp();
                        CreateLeftSpline(ref opInv1, y0, x0, yp, xp, ym, xm);
                        InvertCurvePart(ref opInv1, y0, ym, xm, ref op);
                    }
                    else
                    {
                        opInv1 = CreateOp();
                        CreateRightSpline(ref opInv1, ym, xm, yp, xp, y0, x0);
                        InvertCurvePart(ref opInv1, ym, y0, x0, ref op);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of CreateLeftSpline for the curve that leaves the straight middle segment: the
        /// quadratic is fitted to the start slope instead of the end slope.
        /// </summary>
        private static void CreateRightSpline(ref int[] op, int x0, int y0, int xp, int yp, int xm, int ym)
        {
            op[xm] = ym;

            if ((xm - x0 <= 2) || ((xp <= x0) && (yp == y0)) || ((xm <= xp) && (yp == ym)))
            {
                CreateOpLine(ref op, x0, y0, xm, ym);
            }
            else
            {
                // control point (xp,yp) must not be outside the spline triangle
                if (xp <= x0)
                {
                    xp = x0 + 1;
                }
                if (xm <= xp)
                {
                    xp = xm - 1;
                }

                double y0i;
                double y1i;
                CompInclination(x0, y0, xp, yp, out y0i);
                CompInclination(xp, yp, xm, ym, out y1i);

                if (Math.Abs(y0i) <= Math.Abs(y1i)) // inclination in the start point?
                {
                    var x1 = xm - x0;
                    var y1 = ym - y0;

                    double xa;
                    double xb;
                    // CompRightFactors makes the slope at t = 0 equal y0i and the value at t = 1
                    // equal y1.
                    CompRightFactors(x1, y1, y0i, out xa, out xb);

                    CreateCurve(ref op, x0, y0, x1, xa, xb);
                }
                else
                {
                    int[] opInv1;

                    // inverse spline with swapped x- and y-values, converted back to yx-curve
                    if (y0 <= ym)
                    {
                        opInv1 = CreateOp();
                        CreateRightSpline(ref opInv1, y0, x0, yp, xp, ym, xm);
                        InvertCurvePart(ref opInv1, y0, ym, xm, ref op);
                    }
                    else
                    {
                        opInv1 = CreateOp();
                        CreateLeftSpline(ref opInv1, ym, xm, yp, xp, y0, x0);
                        InvertCurvePart(ref opInv1, ym, y0, x0, ref op);
                    }
                }
            }
        }

        /// <summary>
        /// Integer linear interpolation that writes op[x1] through op[x2], with division truncating
        /// toward zero; (96,80) to (160,176) gives op[128] = 80 + 32*96/64 = 128. When x2 &lt;= x1,
        /// only op[x1] is set.
        /// </summary>
        private static void CreateOpLine(ref int[] op, int x1, int y1, int x2, int y2)
        {
            op[x1] = y1;
            if (x2 > x1)
            {
                for (var x = x1 + 1; x <= x2; x++)
                {
                    op[x] = y1 + (x - x1)*(y2 - y1)/(x2 - x1);
                }
            }
        }

        //create op-values for a short curve starting in (x0,y0) 
        // second point is (x0+wp ... x0+wp+x1, y0+x1) 
        // second control point is (x0+wp+x1,y0+x1)
        // x, y directions are exchanged for inverted curve!
        private static void CreateCurve(ref int[] op, int x0, int y0, int x1, double a, double b)
        {
            // Writes op[x0] through op[x0 + x1 - 1], truncating each value toward zero; the value
            // at the end point itself is left for the caller to write.
            var x = 0;
            var x1Sqr = x1*x1;

            while (x < x1)
            {
                var xSqr = x*x;
                op[x0] = (int) ((a*xSqr)/x1Sqr + (b*x)/x1 + y0);
                x++;
                x0++;
            }
        }

        //invert that part of a monotonously ascending curve-array of indeces that starts at y0 and ends at y1
        private static void InvertCurvePart(ref int[] op1, int y0, int y1, int x1, ref int[] op2)
        {
            // Reads op1 from index y0 to y1 as points (value, index) in the original axes and
            // joins each consecutive pair with a line in op2, always drawn left to right. Equal
            // consecutive values add no line, and the last point is joined to (x1, y1).
            var y = op1[y0];
            var x = y0;
            var x0 = y;
            var y0t = x;
            x++;

            while (x < y1)
            {
                y = op1[x];
                if (x0 < y)
                {
                    CreateOpLine(ref op2, x0, y0t, y, x);
                }
                else if (x0 > y)
                {
                    CreateOpLine(ref op2, y, x, x0, y0t);
                }
                x0 = y;
                y0t = x;
                x++;
            }
            
            if (x0 < x1)
            {
                CreateOpLine(ref op2, x0, y0t, x1, y1);
            }
            else if (x0 > x1)
            {
                CreateOpLine(ref op2, x1, y1, x0, y0t);
            }
        }

        private static void CompInclination(int x0, int y0, int x1, int y1, out double pi)
        {
            // The control-point clamp in both spline methods keeps x1 different from x0 here, so
            // the slope is finite.
            pi = (double) (y1 - y0)/(x1 - x0);
        }

        private static void CompLeftFactors(int x1, int y1, double y1i, out double pa, out double pb)
        {
            // With x1 and y1 measured from the start point, a + b = y1 puts the curve on the end
            // point, and (2a + b)/x1 = y1i sets its end slope.
            pa = x1*y1i - y1;
            pb = 2*y1 - x1*y1i;
        }

        private static void CompRightFactors(int x1, int y1, double y0i, out double pa, out double pb)
        {
            // b/x1 = y0i sets the start slope, and a + b = y1 still reaches the end point.
            pa = y1 - x1*y0i;
            pb = x1*y0i;
        }
    }
}
