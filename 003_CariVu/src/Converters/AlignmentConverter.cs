/*
 * Converts a bound tooth number into a vertical alignment for the view. Teeth for which
 * Teeth.IsLowerTooth returns true align to the top, and all other teeth align to the bottom.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dental.Teeth.Utility;

namespace CariVu.Converters
{
    public class AlignmentConverter : IValueConverter
    {
        public object Convert ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            // The value is cast straight to int, so a null or non-integer binding source throws
            // here instead of falling back to a default alignment.
            return Teeth.IsLowerTooth ( (int) value ) ? VerticalAlignment.Top : VerticalAlignment.Bottom;
        }

        public object ConvertBack ( object value, Type targetType, object parameter, CultureInfo culture )
        {
            throw new InvalidOperationException ( "Only one way binding from tooth number to vertical alignment is supported." );
        }
    }
}
