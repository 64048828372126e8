/*
 * Shows an element only when the bound integer mode is 0. Null or any other number collapses it,
 * and conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.AccessoryKeyboardLightingModule.Converter
{
    public class MultiZoneVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility visible = Visibility.Collapsed;
            if(value != null)
            {
                // The unboxing cast throws if the value is not a boxed int.
                var mode = (int)value;
                if(mode == 0)//multi zone
                {
                    visible = Visibility.Visible;
                }
            }
            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
