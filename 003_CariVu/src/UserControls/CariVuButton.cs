/*
 * Subclasses Button without adding members, giving a separate type that XAML and styles can
 * target.
 */
using System.Windows.Controls;

namespace CariVu.UserControls
{
    public class CariVuButton : Button
    {
    }
}
