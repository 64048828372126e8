/*
 * Formats a slider's double as text by narrowing it to float first, so 0.30000000000000004 becomes
 * "0.3". Any non-double, including null, yields "0", and the current culture, not the culture
 * argument, formats the number.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.OmenBroadcastModule.Converter
{
    public class SliderValueToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is double v)
                {
                    return ((float)v).ToString();
                }
            }
            catch
            {
                // pass
            }

            return "0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
