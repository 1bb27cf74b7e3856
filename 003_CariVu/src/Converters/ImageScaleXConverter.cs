using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CariVu.Model.Media;

namespace CariVu.Converters
{
    /// <summary>
    ///     Applications image scaling converter based on afterMirror flag, FlippedView, orientation (horizontal) and Mirror
    ///     properties.
    ///     You should pass 2 (flippedview, orientation) values or 3 (flippedview, orientation, provided by binding)
    ///     orientations, which line up as a parameters.
    /// </summary>
    [ValueConversion(typeof (IStillImage), typeof (double))]
    public class ImageScaleXConverter : IMultiValueConverter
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
            // With two values, the after-mirror flag is treated as false.
            if (countOfParameters != 2 && countOfParameters != 3)
            {
                throw new InvalidOperationException(
                    "Expected parameters: CarivuImage/image, bool/flippedView, bool/applyMirror (optional)");
            }
            // Each applicable condition negates the scale, so an even number of them leaves 1 and
            // an odd number gives -1. For example, flipped plus mirrored gives 1.
            double scale = 1;

            // check the values
            if (DependencyProperty.UnsetValue == values[1])
            {
                // If the flipped-view value is unresolved, no flip is applied, even when the image
                // itself is mirrored.
                return scale;
            }

            bool flippedView = DependencyProperty.UnsetValue != values[1] && (bool) values[1];
            bool applyAfterMirror = countOfParameters == 3 && DependencyProperty.UnsetValue != values[2] && (bool)values[2];
            // Non-still media, such as video, are never flipped.
            var image = values[0] as IStillImage;
            if (image == null)
            {
                return scale;
            }

            // apply flipped view if requested and supported
            if (image.SupportsFlippedView && flippedView)
            {
                scale *= -1;
            }

            // apply mirror after flipping the view
            if (image.IsMirrored)
            {
                scale *= -1;
            }

            // apply mirroring if needed (the main media source is the same no matter what side and this allows us to flip view without a hassle)
            if (image.SupportsMirror && applyAfterMirror)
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
                typeof (ImageScaleXConverter).Name));
        }
    }
}
