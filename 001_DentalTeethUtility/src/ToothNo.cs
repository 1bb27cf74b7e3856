/*
 * Turns a tooth number, or a pair of range ends as read by Teeth.SplitTeeth, into display text.
 * When the constructor flag is false, numbers pass through unchanged. When it is true, each tooth
 * is renumbered from quadrant and position into 1..32, primary teeth get 40 added, and AzToC
 * prints values above 40 as letters. Two ends are joined with a hyphen.
 */
namespace Dental.Teeth.Utility
{
    public class ToothNo
    {
        // @note Teeth Notation:
        // @note n: Zahn-Nummer

        // @note n -> cz
        // @note Top Left.
        private const int us_tl = 9;
        // @note Top Right
        private const int us_tr = 8;
        
        // @note Bottom Left
        private const int us_bl = 24;
        private const int us_bll = 17;
        // @note Bottom Right
        private const int us_br = 25;

        private readonly bool _wantsUsTeeth;

        private const int us_dog_tl = 11;
        private const int us_dog_tr = 10;
        private const int us_dog_bll = 21;
        private const int us_dog_bl = 31;
        private const int us_dog_br = 32;

        private const int us_cat_tl = 9;
        private const int us_cat_tr = 8;
        private const int us_cat_bll = 17;
        private const int us_cat_bl = 23;
        private const int us_cat_br = 24;

        private const int z48 = 49;
        /// <summary>
        /// Adding this lets AzToC tell primary values (above 40) from permanent ones (1..32).
        /// </summary>
        private const int milchzahn_offset = 40;
        private const int bitewing_offset = 100;

        public ToothNo(bool wantsUsTeeth)
        {
            _wantsUsTeeth = wantsUsTeeth;
        }

        public string ToothToCountry(int z)
        {
            int z1, z2;
            Teeth.SplitTeeth(z, out z1, out z2);
            
            if (z1 == z2)
            {
                var singleCz = ToothNumToCountry(z2);
                return AzToC(singleCz);
            }

            var cz1 = ToothNumToCountry(z1);
            var cz2 = ToothNumToCountry(z2);

            string cz;
            // Ordering by converted value makes the text run low to high: 2818 with the flag set
            // gives "1-16".
            if (cz2 < cz1)
            {
                cz = $"{AzToC(cz2)}-{AzToC(cz1)}";
            }
            else
            {
                cz = $"{AzToC(cz1)}-{AzToC(cz2)}";
            }

            return cz;
        }

        /// <summary>
        /// Quadrant 1 counts down (18 → 1, 11 → 8), quadrant 2 counts up from 9 (21 → 9, 28 → 16),
        /// and quadrant 3 counts down from 24 (31 → 24, 38 → 17). The default, which takes quadrant
        /// 4, counts up from 25 (41 → 25, 48 → 32).
        /// </summary>
        public int ToothNumToCountry(int z)
        {
            var cz = z;
            if (_wantsUsTeeth)
            {
                int prim;
                int q, n;
                    Teeth.SplitTooth(z, out q, out n, out prim);

                switch (q)
                {
                    case 1:
                        cz = us_tl - n;
                        break;
                    case 2:
                        cz = us_tr + n;
                        break;
                    case 3:
                        cz = us_br - n;
                        break;
                    default:
                        cz = us_bl + n;
                        break;
                }

                OptAddPrimary(ref cz, prim);
            }

            return cz;
        }

        private static void OptAddPrimary(ref int cz, int p)
        {
            if (p == 0)
            {
                return;
            }

            // Primary 55 folds to quadrant 1, position 5, giving 4 and then 44.
            cz += milchzahn_offset;
        }

        /// <summary>
        /// Values up to 40 print as digits. Above 40 the offset is removed and the result indexes
        /// the letter string, so 44 → 4 → "A".
        /// </summary>
        private string AzToC(int z)
        {
            if (!_wantsUsTeeth || z <= milchzahn_offset)
            {
                return $"{z}";
            }

            z -= milchzahn_offset;

            const string s = "xxxxABCDEFGHIJxxxxxxKLMNOPQRSTxxx";
            return s[z].ToString();
        }
    }

}
