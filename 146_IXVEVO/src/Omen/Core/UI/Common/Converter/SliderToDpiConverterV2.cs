/*
 * Same two-segment DPI-to-slider mapping as SliderToDpiConverter, but its five numbers come from
 * the converter parameter as "min|stepBelow|stepAbove|thresholdPosition|thresholdDpi". Both
 * directions parse that string on every call into instance fields, so the instance keeps whatever
 * the last parameter set. A non-positive threshold collapses the mapping to the single lower
 * segment. Example: "100|25|100|156|4000" reproduces the first converter exactly.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class SliderToDpiConverterV2 : IValueConverter
    {
        private double minDpi;
        private double theTimesWhileDpiBelowOrEqualToThreshold;
        private double theTimesWhileDpiOverThanThreshold;
        private double thresholdSliderValue;
        private double thresholdDpiValue;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A non-string parameter makes this cast throw, so the call returns the boxed int
                // 0.
                SetConverterParameter((string)parameter);
                double sliderValue = 0;
                double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out sliderValue);

                double dpi = 0;
                // With thresholdDpiValue at 0 or below, every value uses the lower segment. A step
                // of 0 gives an infinite or NaN double here, not an exception.
                if (sliderValue <= thresholdDpiValue || thresholdDpiValue <= 0)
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
                return 0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                SetConverterParameter((string)parameter);
                double dpi = 0;
                double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out dpi);
                double sliderValue = minDpi;
                // The inverse test uses the position threshold, with the same rule that 0 or below
                // keeps everything on the lower segment.
                if (dpi <= thresholdSliderValue || thresholdSliderValue <= 0)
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

        /// <summary>
        /// A parameter with fewer than five fields throws partway through. The fields already
        /// parsed keep their new values and the rest keep those from the previous call, or 0. A
        /// null parameter leaves all five unchanged.
        /// </summary>
        private void SetConverterParameter(string input)
        {
            try
            {
                string[] strValue = input.Split('|');
                double.TryParse(strValue[0], NumberStyles.Any, CultureInfo.InvariantCulture, out minDpi);
                double.TryParse(strValue[1], NumberStyles.Any, CultureInfo.InvariantCulture, out theTimesWhileDpiBelowOrEqualToThreshold);
                double.TryParse(strValue[2], NumberStyles.Any, CultureInfo.InvariantCulture, out theTimesWhileDpiOverThanThreshold);
                double.TryParse(strValue[3], NumberStyles.Any, CultureInfo.InvariantCulture, out thresholdSliderValue);
                double.TryParse(strValue[4], NumberStyles.Any, CultureInfo.InvariantCulture, out thresholdDpiValue);
            }
            catch (Exception)
            { }
        }
    }
}
