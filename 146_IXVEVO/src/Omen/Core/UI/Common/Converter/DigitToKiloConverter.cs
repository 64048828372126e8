/*
 * Formats a count as text, switching to thousands with a K suffix from 10000 upward. ConvertBack
 * passes the converter parameter through only when the value is true.
 */
using System;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class DigitToKiloConverter : IValueConverter
    {
        const int _min = 400;
        const int _threhold = 10000;
        const int _kiloNum = 1000;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields the int 400, not a string.
            if (value == null)
            {
                return _min;
            }

            var OutPut = string.Empty;
            // Parsed with the current culture, so text that is not a number throws.
            var data = double.Parse(value.ToString());

            // Example: 9999 stays "9999", 15500 becomes "15.5K", and 25000 becomes "25K" because
            // ##.## drops empty decimals.
            OutPut = data < _threhold ? data.ToString() : string.Format("{0:##.##}K", data / _kiloNum);

            return OutPut;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value other than true leaves the source untouched.
            if (!value.Equals(true))
            {
                return Binding.DoNothing;
            }
            return parameter;
        }
    }
}
