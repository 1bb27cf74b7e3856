using System;
using System.Globalization;
using System.Windows.Data;

namespace CariVu.Converters
{
    /// <summary>
    /// Throttles a one-way binding by dropping updates that arrive sooner than one frame interval
    /// after the last value passed through.
    /// </summary>
    public class FrameRateLimiterConverter : IValueConverter
    {
        private double _frameIntervalMs;
        private int _frameRate;

        private DateTime _lastTicks;


        /// <summary>
        ///     Initializes a new instance of the <see cref="FrameRateLimiterConverter"/> class.
        /// </summary>
        public FrameRateLimiterConverter()
        {
            // MinValue makes the first update always pass, because the elapsed time is huge.
            _lastTicks = DateTime.MinValue;
            FrameRate = 30;
        }

        /// <summary>
        ///     Gets or sets the frame rate should be limited to. Must be greater than 0.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if frame rate is less than 1.</exception>
        public int FrameRate
        {
            get { return _frameRate; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("FrameRate", value, "Frame rate cannot be less than 1.");
                }
                _frameRate = value;
                // Cached so Convert avoids a division; at 30 fps the interval is about 33.3 ms.
                _frameIntervalMs = (double) 1000 / FrameRate;
            }
        }

        /// <summary>
        ///     Converts binding updates whose frame rate exceeds <see cref="FrameRate"/>.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="targetType">The target's type.</param>
        /// <param name="parameter">Not used. Pass a null value.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>
        ///     The converted value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This uses wall-clock local time, so a clock adjustment backwards can suppress
            // updates until the clock passes the stored time again.
            DateTime now = DateTime.Now;
            if ((now - _lastTicks).TotalMilliseconds < _frameIntervalMs)
            {
                // Skip updating the target binding.
                return Binding.DoNothing;
            }
            // Only forwarded values reset the window, so skipped updates never push the next
            // allowed one further out.
            _lastTicks = now;
            return value;
        }

        /// <summary>
        ///     Converts values from the target down to the source by passing them through unchanged.
        /// </summary>
        /// <param name="value">The value to convert down to the source object.</param>
        /// <param name="targetType">The type of the source object.</param>
        /// <param name="parameter">Not used. Pass a null value.</param>
        /// <param name="culture">Not used. Pass a null value.</param>
        /// <returns>
        ///     The original data value that was given.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // We cannot prevent setting the target.
            return value;
        }
    }
}
