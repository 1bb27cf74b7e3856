using System.Collections.Generic;
using System.Linq;
using Dental.Teeth.Utility;

namespace CariVu.Model
{
    /// <summary>
    /// A tooth or a run of teeth of one series step, packed as Teeth packs it: a single tooth n is
    /// n, a run is first*100 + last. ToString gives FDI text ("18-16" or "18") that the string
    /// constructor reads back. Equality stays by reference: a series may hold one range twice.
    /// </summary>
    public class ToothRange
    {
        private readonly int _packed;

        /// <summary>
        /// US numbering for DisplayValue, set from the preferences.
        /// </summary>
        public static bool ShowUsNumbers { get; set; }

        public ToothRange()
        {
        }

        public ToothRange(int packed)
        {
            _packed = packed;
        }

        /// <summary>
        /// Teeth in chart order; the first and the last are the ends of the range.
        /// </summary>
        public ToothRange(List<int> teeth)
        {
            _packed = teeth.Count == 0 ? 0 : teeth.Count == 1 ? teeth[0] : teeth.First() * 100 + teeth.Last();
        }

        public ToothRange(string range)
        {
            var ends = range.Split('-').Select(int.Parse).ToList();
            _packed = ends.Count == 1 ? ends[0] : ends[0] * 100 + ends[1];
        }

        /// <summary>
        /// The FDI teeth covered, in chart order of the range's dentition.
        /// </summary>
        public IEnumerable<int> Range
        {
            get
            {
                if (_packed == 0)
                    return Enumerable.Empty<int>();
                Teeth.SplitTeeth(_packed, out var first, out _);
                var chart = first > 48
                    ? Constants.UpperTeethPrimary.Concat(Constants.LowerTeethPrimary)
                    : Constants.UpperTeethAdult.Concat(Constants.LowerTeethAdult);
                return chart.Where(tooth => Teeth.IsToothInRange(tooth, _packed)).ToList();
            }
        }

        public string DisplayValue => new ToothNo(ShowUsNumbers).ToothToCountry(_packed);

        public int ToRangeInt()
        {
            return _packed;
        }

        public override string ToString()
        {
            Teeth.SplitTeeth(_packed, out var first, out var last);
            return first == last ? first.ToString() : $"{first}-{last}";
        }
    }
}
