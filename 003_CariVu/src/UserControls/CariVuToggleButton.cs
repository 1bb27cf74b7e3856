/*
 * Subclasses ToggleButton without adding members, giving a separate type that XAML and styles can
 * target.
 */
using System.Windows.Controls.Primitives;

namespace CariVu.UserControls
{
    public class CariVuToggleButton : ToggleButton
    {
    }


}
