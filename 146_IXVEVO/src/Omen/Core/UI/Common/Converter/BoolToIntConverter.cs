/*
 * Turns a bool into 1 or 0, and an integer back into a bool, for bindings that expect an integer.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Core.UI.Common.Converter
{
    public class BoolToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                return System.Convert.ToInt32((bool)value);
            }
            // Input that is not a bool leaves the target unset.
            return DependencyProperty.UnsetValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int intVal = System.Convert.ToInt32(value);

            // 1 and 0 give true and false. Negative values also pass and give true, while 2 and
            // above give UnsetValue.
            if (intVal <= 1)
            {
                return System.Convert.ToBoolean(intVal);
            }
            return DependencyProperty.UnsetValue;
        }
    }
}
