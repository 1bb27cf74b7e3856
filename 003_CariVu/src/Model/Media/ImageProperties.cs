/*
 * Holds two points, a hue and a Sat value that are fixed at construction, plus black and white
 * values that can be changed later.
 */
namespace CariVu.Model.Media
{
    public class ImageProperties
    {
        public ImageProperties(int x1, int y1, int x2, int y2, int hue, int sat)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            Hue = hue;
            Sat = sat;
        }

        public int X1 { get; }
        public int Y1 { get; }
        public int X2 { get; }
        public int Y2 { get; }
        public int Hue { get; }
        public int Sat { get; }
        public int Black { get; set; }
        public int White { get; set; }
    }
}
