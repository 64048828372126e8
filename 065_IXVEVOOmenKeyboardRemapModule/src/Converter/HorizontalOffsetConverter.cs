/*
 * Halves a bound double for a one-way WPF binding and returns 64 when the source is null;
 * ConvertBack is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.KeyboardRemapModule.Converter
{
    public class HorizontalOffsetConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
         
            double offsetValue = 64;
            if (value != null)
            {
                // The value must be a boxed double, so a boxed int throws InvalidCastException
                // here. Example: 200.0 gives 100.0.
                offsetValue = (double)value / 2;
            }
            return offsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
