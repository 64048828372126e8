/*
 * A fixed two-segment linear mapping between a DPI value and a slider position. Convert takes the
 * DPI: up to 4000 it steps 25 per position starting at 100, above that 100 per position from
 * position 156. ConvertBack is the exact inverse. Examples: 100 maps to 0, 4000 to 156, 8000 to
 * 196, and 196 back to 8000.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class SliderToDpiConverter : IValueConverter
    {
        private const double minDpi = 100;
        private const double theTimesWhileDpiBelowOrEqualToThreshold = 25;
        private const double theTimesWhileDpiOverThanThreshold = 100;
        private const double thresholdSliderValue = 156;
        private const double thresholdDpiValue = 4000;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return value;
            }

            try
            {
                double sliderValue = 0;
                // Text that does not parse leaves 0, which yields (0-100)/25 = -4 rather than an
                // error.
                double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out sliderValue);

                double dpi = 0;
                // The segments meet at 4000: (4000-100)/25 = 156, which is where the upper segment
                // starts.
                if (sliderValue <= thresholdDpiValue)
                {
                    dpi = (sliderValue - minDpi) / theTimesWhileDpiBelowOrEqualToThreshold;
                }
                else
                {
                    dpi = ((sliderValue - thresholdDpiValue) / theTimesWhileDpiOverThanThreshold) + thresholdSliderValue;
                }

                return dpi;
            }
            catch (Exception)
            {
                // The catch returns a boxed int, while the normal result is a double.
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double dpi = 0;
                double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out dpi);
                // A position that does not parse becomes 0, giving 0*25+100 = 100. A null value
                // throws inside the try and returns 0.
                double sliderValue = minDpi;
                if (dpi <= thresholdSliderValue)
                {
                    sliderValue = dpi * theTimesWhileDpiBelowOrEqualToThreshold + minDpi;
                }
                else
                {
                    sliderValue = (dpi - thresholdSliderValue) * theTimesWhileDpiOverThanThreshold + thresholdDpiValue;
                }

                return sliderValue;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
