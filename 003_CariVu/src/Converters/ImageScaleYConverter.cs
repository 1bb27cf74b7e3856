using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CariVu.Model.Media;

namespace CariVu.Converters
{
    /// <summary>
    ///     Applications image scaling converter based on vertical alignment for a tooth.
    ///     You should use it during presentation mode, because we always provide the media as the one for maxillary tooth,
    ///     but we need to flip it if it is needed. This code is working for all directions of view in presentaiton mode if we
    ///     pass us left tooth flag.
    /// </summary>
    [ValueConversion(typeof (IMedia), typeof (double))]
    public class ImageScaleYConverter : IMultiValueConverter
    {
        /// <summary>
        ///     Converts source values to a value for the binding target.
        /// </summary>
        /// <param name="values">
        ///     The array of values that the source bindings in the
        ///     <see cref="MultiBinding" /> produces.
        /// </param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">
        ///     The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value.  If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // check the count of parameters
            int countOfParameters = values.Length;
            // The flip flag is optional; with only the image, the scale is always 1.
            if (countOfParameters != 1 && countOfParameters != 2)
            {
                throw new InvalidOperationException(
                    "Expected parameters: CarivuImage/image, bool/applyHorizontalFlip(optional)");
            }

            // The result is 1 or -1, for use as the ScaleY of a transform.
            double scale = 1;

            // check the values
            if (countOfParameters == 1 || DependencyProperty.UnsetValue == values[1])
            {
                return scale;
            }

            bool applyHorizontalFlip = countOfParameters == 2 && DependencyProperty.UnsetValue != values[1] && (bool) values[1];
            // Non-still media are never flipped vertically.
            var image = values[0] as IStillImage;
            if (image == null)
            {
                return scale;
            }

            // apply horizontal flip if requested and supported
            if (image.SupportsHorizontalFlip && applyHorizontalFlip)
            {
                scale *= -1;
            }

            return scale;
        }

        /// <summary>
        ///     Converts a binding target value to the source binding values.
        /// </summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">
        ///     The converter parameter to use.
        /// </param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new InvalidOperationException(string.Format("{0} can only be used OneWay.",
                typeof (ImageScaleYConverter).Name));
        }
    }
}
