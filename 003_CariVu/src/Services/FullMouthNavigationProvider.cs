/*
 * Builds fixed lists of adult and primary teeth from the constant tooth-number tables and answers
 * navigation queries over them: a dentition in display order, the next or previous tooth, and the
 * matching tooth on the other arch. Each query first decides from the tooth number whether it is
 * primary, then works on that dentition ordered by arch and then by position. The flag reverses
 * the position order inside each arch. Stepping wraps at Count / 2, treating the first half of the
 * ordered list as one arch and the second half as the other.
 */
using System.Collections.Generic;
using System.Linq;
using CariVu.Model;

namespace CariVu.Services
{
    public class FullMouthNavigationProvider : IToothMapNavigationProvider
    {
        /// <summary>
        /// Both lists are filled once by the constructor and not changed afterwards, so every query
        /// orders the same tooth objects.
        /// </summary>
        private readonly List<FdiTooth> _primaryTeeth;
        private readonly List<FdiTooth> _secondaryTeeth;

        public FullMouthNavigationProvider()
        {
            _primaryTeeth = new List<FdiTooth>();
            _secondaryTeeth = new List<FdiTooth>();

            PopulateTeeth();
        }

        public IEnumerable<FdiTooth> GetSecondaryTeeth(bool flippedView)
        {
            // Flipping only reverses the position order within each arch; the arch that comes
            // first stays the same.
            return flippedView ? GetSecondaryTeethReversed() :
                _secondaryTeeth.OrderBy(o => o.Arch).ThenBy(o => o.PositionOnArch);
        }

        public IEnumerable<FdiTooth> GetPrimaryTeeth(bool flippedView)
        {
            return flippedView ? GetPrimaryTeethReversed() :
                _primaryTeeth.OrderBy(o => o.Arch).ThenBy(o => o.PositionOnArch);
        }

        /// <summary>
        /// The number must be in one of the constant tables. The ordered list is materialised so
        /// the stepping helpers can index into it. Lower teeth step clockwise here and upper teeth
        /// counterclockwise, the reverse of GetNextTooth.
        /// </summary>
        public FdiTooth GetPreviousTooth(int fdiToothNo, bool flippedView)
        {
            var tooth = GetTooth(fdiToothNo);

            var teeth = GetToothCollectionOf(fdiToothNo, flippedView).ToList();

            return tooth.Arch == MouthArch.Lower
                ? NextToothClockwise(tooth, teeth)
                : NextToothCounterClockwise(tooth, teeth);
        }

        public FdiTooth GetNextTooth(int fdiToothNo, bool flippedView)
        {
            var tooth = GetTooth(fdiToothNo);

            var teeth = GetToothCollectionOf(fdiToothNo, flippedView).ToList();

            return tooth.Arch == MouthArch.Lower
                ? NextToothCounterClockwise(tooth, teeth)
                : NextToothClockwise(tooth, teeth);
        }

        public FdiTooth GetToothFromOpposingArch(int fdiToothNo)
        {
            // Uses the unflipped order. A number not in the primary tables is looked up among
            // adult teeth, and if it is not there either, the first tooth of that ordered list is
            // returned.
            var teeth = GetToothCollectionOf(fdiToothNo).ToList();

            var oldtooth = teeth.SingleOrDefault(o => o.ToothNumber == fdiToothNo);

            if (oldtooth == null)
            {
                return teeth.First();
            }

            // Single throws unless exactly one tooth on the other arch has the same position.
            return teeth.Single(o => o.PositionOnArch == oldtooth.PositionOnArch && !o.Arch.Equals(oldtooth.Arch));
        }

        void PopulateTeeth()
        {
            PopulateUpperAdultTeeth();
            PopulateLowerAdultTeeth();
            PopulateUpperPrimaryTeeth();
            PopulateLowerPrimaryTeeth();
        }

        void PopulateUpperAdultTeeth()
        {
            var position = 0;
            foreach (var t in Constants.UpperTeethAdult)
            {
                _secondaryTeeth.Add(new FdiTooth(t, position++));
            }
        }

        void PopulateLowerAdultTeeth()
        {
            var position = 0;
            foreach (var t in Constants.LowerTeethAdult)
            {
                _secondaryTeeth.Add(new FdiTooth(t, position++));
            }
        }

        void PopulateUpperPrimaryTeeth()
        {
            // Primary positions are numbered from 3 and adult ones from 0, so positions only line
            // up within one dentition.
            var position = 3;
            foreach (var t in Constants.UpperTeethPrimary)
            {
                _primaryTeeth.Add(new FdiTooth(t, position++));
            }
        }

        void PopulateLowerPrimaryTeeth()
        {
            var position = 3;
            foreach (var t in Constants.LowerTeethPrimary)
            {
                _primaryTeeth.Add(new FdiTooth(t, position++));
            }
        }

        IEnumerable<FdiTooth> GetSecondaryTeethReversed()
        {
            return _secondaryTeeth.OrderBy(o => o.Arch).ThenByDescending(o => o.PositionOnArch);
        }

        IEnumerable<FdiTooth> GetPrimaryTeethReversed()
        {
            return _primaryTeeth.OrderBy(o => o.Arch).ThenByDescending(o => o.PositionOnArch);
        }

        FdiTooth GetTooth(int fdiToothNo)
        {
            return IsPrimaryTooth(fdiToothNo)
                        ? _primaryTeeth.SingleOrDefault(o => o.ToothNumber == fdiToothNo)
                        : _secondaryTeeth.SingleOrDefault(o => o.ToothNumber == fdiToothNo);
        }

        FdiTooth NextToothClockwise(FdiTooth tooth, List<FdiTooth> teeth)
        {
            // Count / 2 - 1 is the last tooth of the first arch. With 32 teeth, index 31 goes to
            // 15, index 15 goes to 31, and any other index i goes to i + 1.
            if (tooth.Equals(teeth.Last())) return teeth[(teeth.Count / 2) - 1];
            if (tooth.Equals(teeth[(teeth.Count / 2) - 1])) return teeth.Last();

            var i = teeth.IndexOf(tooth);
            return teeth[i + 1];
        }

        FdiTooth NextToothCounterClockwise(FdiTooth tooth, List<FdiTooth> teeth)
        {
            // Count / 2 is the first tooth of the second arch. With 32 teeth, index 0 goes to 16,
            // index 16 goes to 0, and any other index i goes to i - 1.
            if (tooth.Equals(teeth.First())) return teeth[teeth.Count / 2];
            if (tooth.Equals(teeth[teeth.Count / 2])) return teeth.First();

            var i = teeth.IndexOf(tooth);
            return teeth[i - 1];
        }

        bool IsPrimaryTooth(int fdiToothNo)
        {
            // Any number not in the primary tables, including an unknown one, counts as an adult
            // tooth.
            return Constants.LowerTeethPrimary.Contains(fdiToothNo) ||
                   Constants.UpperTeethPrimary.Contains(fdiToothNo);
        }

        IEnumerable<FdiTooth> GetToothCollectionOf(int fdiToothNo, bool flippedView = false)
        {
            return IsPrimaryTooth(fdiToothNo) ?
                GetPrimaryTeeth(flippedView) :
                GetSecondaryTeeth(flippedView);
        }
    }
}
