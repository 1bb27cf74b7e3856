/*
 * Decodes, re-encodes and classifies two-digit tooth numbers: the tens digit is the quadrant (1–4
 * for permanent teeth, 5–8 for primary teeth) and the units digit is the position. The tooth
 * queries call SplitTooth first and then compare the folded quadrant and position, and PackTooth
 * rebuilds a number from those parts. SplitTeeth reads a combined value holding one tooth or two
 * range ends. IsToothInRange and IsInRange then decide whether a tooth lies between those ends.
 * The class keeps no state.
 */
namespace Dental.Teeth.Utility
{
    public static class Teeth
    {
        /// <summary>
        /// The quotient and remainder by 100 become the two ends, so 1846 gives 18 and 46.
        /// </summary>
        public static void SplitTeeth(int z, out int z1, out int z2)
        {
            DivRem(z, 100, out z1, out z2);

            // Under 100 there is no hundreds part, so both ends are the same tooth: 16 gives 16
            // and 16.
            if (z1 == 0)
            {
                z1 = z2;
            }

            // For 100..199 the remainder serves as both ends and is then moved to the upper and
            // the lower jaw: 146 gives 16 and 46.
            if (z1 == 1)
            {
                z1 = z2;
                MakeUpperTooth(ref z1);
                MakeLowerTooth(ref z2);
            }

            // A first end that still has a leading 1 has it stripped, and the ends are moved to
            // the upper and lower jaw. For 13626 the ends 136 and 26 become 26 and 36.
            int q1;
            DivRem(z1, 100, out q1, out z1);
            if (q1 == 1)
            {
                MakeUpperTooth(ref z1);
                MakeLowerTooth(ref z2);
            }
        }

        /// <summary>
        /// Quadrants 5..8 fold to 1..4 with prim set to 1, so 75 gives q 3, n 5, prim 1, and 16
        /// gives q 1, n 6, prim 0.
        /// </summary>
        public static void SplitTooth(int z, out int q, out int n, out int prim)
        {
            DivRem(z, 10, out q, out n);

            if (Between(1, q, 4))
            {
                prim = 0;
                return;
            }

            if (Between(5, q, 8))
            {
                q -= 4;
                prim = 1;
                return;
            }

            // Values outside quadrants 1..8 get prim 0 and an extended position of 9..13, which
            // PackTooth's n > 9 branch turns back into the same value.
            prim = 0;
            
            // @ok Only reaches here for warped q \notin [1, 8]
            
            if (q == 0)
            {
                // An input of 0 stays q 0, n 0. The jaw test treats it as upper, and it is neither
                // left nor right. Other single digits give 7 → q 2, n 11.
                if (n != 0)
                {
                    if (n <= 5)
                    {
                        // 1..5 -> 9..13
                        q = 1;
                        n += 8;
                    }
                    else
                    {
                        q = 2;
                        n += 4;
                    }
                }
            }
            else
            {
                // A tens digit of 9 or more sends units 0..5 to quadrant 3 and units 6..9 to
                // quadrant 4: 92 gives q 3, n 10, and 98 gives q 4, n 12.
                if (n <= 5)
                {
                    q = 3;
                    n += 8;
                }
                else
                {
                    q = 4;
                    n += 4;
                }
            }
        }

        /// <summary>
        /// Inclusive at both ends, and it needs l ≤ u, so IsInRange orders the positions before
        /// calling it.
        /// </summary>
        private static bool Between(int l, int val, int u)
        {
            return val >= l && val <= u;
        }

        /// <summary>
        /// C# integer division truncates toward zero, so a negative dividend gives a negative
        /// quotient and remainder.
        /// </summary>
        private static void DivRem(int dividend, int denominator, out int quotient, out int remainder)
        {
            quotient = dividend/denominator;
            remainder = dividend%denominator;
        }

        public static void SplitTooth(int z, out int q, out int n)
        {
            int prim;
            SplitTooth(z, out q, out n, out prim);
        }

        /// <summary>
        /// Moves a lower tooth to the upper quadrant on the same side and keeps its position and
        /// primary flag: 36 → 26, 46 → 16, primary 75 → 65. Upper teeth are returned unchanged.
        /// </summary>
        public static void MakeUpperTooth(ref int z)
        {
            int p;
            int q, n;
            SplitTooth(z, out q, out n, out p);

            // @note Upper left & right teeth
            switch (q)
            {
                // @ok Lower Left.
                case 3:
                    PackTooth(2, n, p, out z);
                    return;
                case 4:
                    PackTooth(1, n, p, out z);
                    break;
            }
        }

        /// <summary>
        /// Moves an upper tooth to the lower quadrant on the same side: 16 → 46, 21 → 31, primary
        /// 55 → 85. Lower teeth are returned unchanged.
        /// </summary>
        public static void MakeLowerTooth(ref int z)
        {
            int p;
            int q, n;
            SplitTooth(z, out q, out n, out p);

            switch (q)
            {
                case 1:
                    PackTooth(4, n, p, out z);
                    return;
                case 2:
                    PackTooth(3, n, p, out z);
                    break;
            }
        }

        /// <summary>
        /// Reverses SplitTooth. A nonzero prim adds 4 to the quadrant, so (3, 5, 1) gives 75 and
        /// (3, 5, 0) gives 35.
        /// </summary>
        public static void PackTooth(int q, int n, int prim, out int z)
        {
            if (n <= 9)
            {
                if (prim == 0)
                {
                    // @note Permanent
                    z = (q*10);
                    z += n;
                    return;
                }

                q += 4;
                z = (q * 10);
                z += n;

                return;
            }

            // Positions above 9 come from SplitTooth's extended branch and ignore prim: (1, 11) →
            // 3, (2, 11) → 7, (3, 10) → 92, (4, 12) → 98.
            if (q == 1)
            {
                z = (n - 8);
                return;
            }
            if (q == 2)
            {
                z = (n - 4);
                return;
            }
            if (q == 3)
            {
                z = (n + 82);
                return;
            }

            z = (n + 86);
        }

        public static void PackTooth(int q, int n, out int z)
        {
            PackTooth(q, n, 0, out z);
        }

        /// <summary>
        /// Both arguments are combined values as SplitTeeth reads them. tn counts as inside z when
        /// it equals z, or when each end of tn lies between z's ends. For example, 14 against 1828
        /// tests 14 between 18 and 28, which is true.
        /// </summary>
        public static bool IsToothInRange(int tn, int z)
        {
            if (tn == z)
            {
                return true;
            }

            int rtn, ltn;
            SplitTeeth(tn, out rtn, out ltn);

            int trz, tlz;
            SplitTeeth(z, out trz, out tlz);

            if (rtn == ltn)
            {
                return IsInRange(tn, trz, tlz);
            }

            return IsInRange(rtn, trz, tlz) && IsInRange(ltn, trz, tlz);
        }

        /// <summary>
        /// If first and last are in different jaws, the range covers both jaws and any z passes;
        /// otherwise z must share first's jaw.
        /// </summary>
        public static bool IsInJaw(int z, int first, int last)
        {
            if (!SameJawTeeth(first, last))
            {
                return true;
            }

            return SameJawTeeth(first, z);
        }

        public static bool SameJawTeeth(int z1, int z2)
        {
            // @law Iff both upper or both lower.
            if (IsLowerTooth(z1))
            {
                return IsLowerTooth(z2);
            }

            return !IsLowerTooth(z2);
        }

        /// <summary>
        /// Uses the folded quadrant, so primary 7x and 8x teeth count as lower, and so do 90..99
        /// through the extended branch. 0 counts as upper.
        /// </summary>
        public static bool IsLowerTooth(int z)
        {
            int p, q, n;
            SplitTooth(z, out q, out n, out p);

            switch (q)
            {
                // @ok Lower Left & Lower Right.
                case 3:
                case 4:
                    return true;
                // @ok Upper Right.
                // @ok Upper Left.
                default:
                    return false;
            }
        }

        /// <summary>
        /// When both ends are on one side (quadrants 1 and 4, or 2 and 3), the tooth must be on
        /// that side with a position between the ends' positions, in either order. So 18..46 covers
        /// positions 6..8 in quadrants 1 and 4.
        /// </summary>
        private static bool IsInRange(int z, int first, int last)
        {
            // @req Same Jaw.
            if (!IsInJaw(z, first, last))
            {
                return false;
            }

            int p, q, n;
            SplitTooth(z, out q, out n, out p);

            int p1, q1, n1;
            SplitTooth(first, out q1, out n1, out p1);

            int p2, q2, n2;
            SplitTooth(last, out q2, out n2, out p2);

            // @law Same Side Teeth
            if (SameSide(q1, q2))
            {
                // @req Same Side
                if (!SameSide(q1, q))
                {
                    return false;
                }

                // @note In range?
                if (n1 > n2)
                {
                    return Between(n2, n, n1);
                }

                return Between(n1, n, n2);
            }

            // Ends on opposite sides span the midline. The tooth counts when its position is at
            // most that of the end on its own side, so 14 is in 18..28 because 4 ≤ 8.
            return SameSide(q1, q) ? n <= n1 : n <= n2;
        }

        public static bool SameSide(int q1, int q2)
        {
            // @law Iff right & right or left & left 
            if (IsQRight(q1))
            {
                return IsQRight(q2);
            }

            return !IsQRight(q2);
        }

        /// <summary>
        /// Only 1 and 4 are right. SameSide groups every other value, including 0, with the left
        /// quadrants.
        /// </summary>
        public static bool IsQRight(int q)
        {
            return q == 1 || q == 4;
        }

        /// <summary>
        /// Only quadrants 2 and 3 count here, so 0 is neither left nor right.
        /// </summary>
        public static bool IsLeftTooth(int z)
        {
            int prim, q, n;
            SplitTooth(z, out q, out n, out prim);

            return q == 2 || q == 3;
        }

        public static bool IsRightTooth(int z)
        {
            int prim, q, n;
            SplitTooth(z, out q, out n, out prim);

            return q == 1 || q == 4;
        }
        
        /// <summary>
        /// Primary teeth always return false. A permanent tooth is a molar when its position is
        /// 6..8: 18..46 covers the right side and 26..38 the left.
        /// </summary>
        public static bool IsMolar(int z)
        {
            int prim, q, n;
            SplitTooth(z, out q, out n, out prim);

            if (prim != 0)
            {
                return false;
            }

            return
                // @note Both Upper & Lower Permanent
                IsInRange(z, 18, 46) ||
                IsInRange(z, 26, 38);
        }

        /// <summary>
        /// Positions 4..5 on either side. The 5x..8x pair of ranges applies the same test to
        /// primary teeth, so 54 is true.
        /// </summary>
        public static bool IsBicuspid(int z)
        {
            int prim, q, n;
            SplitTooth(z, out q, out n, out prim);

            switch (prim)
            {
                // @note Permanent
                case 0:
                    return
                        // @note Both Upper & Lower
                        IsInRange(z, 15, 44) ||
                        IsInRange(z, 24, 35);
                
                // @note Primary
                case 1:
                    return
                        // @note Both Upper & Lower
                        IsInRange(z, 55, 84) ||
                        IsInRange(z, 64, 75);
            }

            return false;
        }

        /// <summary>
        /// Position 3 only: each pair of ends sits at position 3, one pair per side, with 5x..8x
        /// ends for primary teeth.
        /// </summary>
        public static bool IsCuspid(int z)
        {
            int prim, q, n;
            SplitTooth(z, out q, out n, out prim);

            switch (prim)
            {
                // @note Permanent
                case 0:
                    return
                        // @note Both Upper & Lower
                        IsInRange(z, 13, 43) ||
                        IsInRange(z, 23, 33);
                
                // @note Primary
                case 1:
                    return
                        // @note Both Upper & Lower
                        IsInRange(z, 53, 83) ||
                        IsInRange(z, 63, 73);
            }

            return false;
        }

        /// <summary>
        /// Positions 1..2: each range runs from position 2 down to position 1 on one side, which
        /// IsInRange accepts in either order.
        /// </summary>
        public static bool IsIncisor(int z)
        {
            int prim, q, n;
            SplitTooth(z, out q, out n, out prim);

            switch (prim)
            {
                // @note Permanent
                case 0:
                    return
                        // @note Both Upper & Lower
                        IsInRange(z, 12, 41) ||
                        IsInRange(z, 21, 32);

                // @note Primary
                case 1:
                    return
                        // @note Both Upper & Lower
                        IsInRange(z, 52, 81) ||
                        IsInRange(z, 61, 72);
            }

            return false;
        }
    }
}
