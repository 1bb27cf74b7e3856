using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using CariVu.ImageProcessing;
using CariVu.Model.Media;

namespace CariVu.Converters
{
    public class ImageProcessingConverter : IMultiValueConverter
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
            // The order is fixed: image, ClearVu flag, classic flag. Any other count throws
            // instead of guessing.
            if (values.Length != 3)
            {
                throw new InvalidOperationException("Expected 3 parameters: CarivuImage, ApplyClearVu, UseClassic");
            }

            IStillImage stillImage = DependencyProperty.UnsetValue == values[0] ? null : (IStillImage) values[0];
            // An unset flag counts as false, so the image is still produced without that step.
            bool applyClearVu = DependencyProperty.UnsetValue != values[1] && (bool) values[1];
            bool useClassic = DependencyProperty.UnsetValue != values[2] && (bool)values[2];
            // A missing image, or one with no full-size source, yields null so the target shows
            // nothing.
            if (stillImage?.FullImageSource == null)
            {
                return null;
            }
            
                // The order is significant: the ClearVu enhancement runs first, then brightness
                // and contrast are applied to its output, and GetResult produces the final image.
                return stillImage.StartProcessingFullImage()
                    .ApplyClearVu(applyClearVu,useClassic)
                    .ApplyBrightnessContrast()
                    .GetResult();
           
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
                typeof (ImageProcessingConverter).Name));
        }
    }
}
