/*
 * Scales a value on a 0 to 540 range to a pixel length, in proportion to the total length passed
 * as the parameter. If either input cannot be converted, it returns 192.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class SliderToPxConverter : IValueConverter
    {
        const double minValue = 192;
        const double maxValue = 540;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var tramsVal = System.Convert.ToDouble(value);
                var parameterVal = System.Convert.ToDouble(parameter);
                // Example: value 270 with parameter 300 gives (270/540)*300 = 150. A null
                // parameter converts to 0, so the result is 0.
                return (tramsVal / maxValue) * parameterVal;
            }
            catch (Exception)
            {
                // Reached when the value or parameter cannot be converted, such as non-numeric
                // text.
                return minValue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
