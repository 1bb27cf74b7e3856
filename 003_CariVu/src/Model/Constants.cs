using System.Collections.Generic;

namespace CariVu.Model
{
    /// <summary>
    /// The teeth of each arch in chart order, right to left as the dentist faces the patient; the
    /// same index in the upper and lower list is the opposing tooth.
    /// </summary>
    public static class Constants
    {
        public static IEnumerable<int> UpperTeethAdult { get; } = new[] { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28 };
        public static IEnumerable<int> LowerTeethAdult { get; } = new[] { 48, 47, 46, 45, 44, 43, 42, 41, 31, 32, 33, 34, 35, 36, 37, 38 };
        public static IEnumerable<int> UpperTeethPrimary { get; } = new[] { 55, 54, 53, 52, 51, 61, 62, 63, 64, 65 };
        public static IEnumerable<int> LowerTeethPrimary { get; } = new[] { 85, 84, 83, 82, 81, 71, 72, 73, 74, 75 };
    }
}
