/*
 * Accepts series names made only of ASCII letters, digits, parentheses and spaces, containing at
 * least one letter or digit.
 */
using System.Text.RegularExpressions;

namespace CariVu.ViewModel
{
    public static class SeriesNameValidator
    {
        public static bool Validate(string name)
        {
            return !Regex.IsMatch(name, @"[^a-zA-Z0-9() ]") && Regex.IsMatch(name, @"[a-zA-Z0-9]");
        }
    }
}
