/*
 * Plain holder for five name parts, each an independently settable string.
 */
namespace CariVu.Model
{
    public class Name
    {
        public string Last { set; get; }
        public string First { set; get; }
        public string Middle { set; get; }
        public string Prefix { set; get; }
        public string Suffix { set; get; }
    }
}
