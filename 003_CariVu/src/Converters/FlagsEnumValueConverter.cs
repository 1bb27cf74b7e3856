using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CariVu.Converters
{
    /// <summary>
    ///     Custom ValueConverter For Flag Enums
    /// </summary>
    public class FlagsEnumValueConverter : IValueConverter
    {
        /// <summary>
        /// Holds the last mask seen by Convert, so ConvertBack can toggle one bit of it. This makes
        /// a single instance stateful, so sharing it across separate groups mixes their masks.
        /// </summary>
        private int _targetValue;

        #region IValueConverter Members

        /// <summary>
        ///     This method is called to translate an enum mask into a "true/false" indicator that the control can
        ///     translate into its IsChecked property.
        /// </summary>
        /// <param name="value">The enum mask for this group of radio buttons/checkboxes.</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">
        ///     The bit mask associated with this button/checkbox.  "parameter" and the value parameter are
        ///     ANDed together to determine if this control should be checked.
        /// </param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>
        ///     The resultant IsChecked property value for this radio button/checkbox.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both values are unboxed as int, so the enum must have an int underlying type and the
            // parameter must arrive boxed as an int rather than as a string.
            var targetParam = (int) parameter;
            _targetValue = (int) value;
            // Any shared bit checks the control. A parameter that combines several flags is
            // checked when at least one of them is set.
            return (targetParam & _targetValue) != 0;
        }

        /// <summary>
        ///     This method is used to update the current enum mask when radio buttons/checkboxes are checked or unchecked.
        /// </summary>
        /// <param name="value">Indicates if the control is checked or unchecked.</param>
        /// <param name="targetType">This parameter is not used.</param>
        /// <param name="parameter">The bit mask associated with this button/checkbox.</param>
        /// <param name="culture">This parameter is not used.</param>
        /// <returns>
        ///     The updated enum mask for the entire group.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // XOR toggles the bit instead of reading the checked state. This stays correct only
            // while each check change matches a flip of the bit after the last Convert.
            _targetValue ^= (int) parameter;
            // The combined integer is parsed back through its decimal string, so values with no
            // named member still round-trip as a numeric enum value.
            return Enum.Parse(targetType, _targetValue.ToString());
        }

        #endregion
    }
}
