/*
 * Pairs a chosen tooth number with a MultiEdit flag.
 */
namespace CariVu.Model.Series
{
    public class SeriesSelection
    {
        public int ToothNumber { get; set; }

        public bool MultiEdit { get; set; }
    }
}
