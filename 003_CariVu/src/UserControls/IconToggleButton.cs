/*
 * Adds an IsChecked dependency property, false by default, to IconButton. Clicking does not change
 * it here, so its value comes only from setting or binding it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CariVu.UserControls
{
    internal class IconToggleButton : IconButton
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(IconToggleButton), new PropertyMetadata(false));
        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
    }
}
