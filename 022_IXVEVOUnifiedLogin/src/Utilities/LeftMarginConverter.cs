/*
 * WPF converter that turns a number into a Thickness with only the left side set; for example, 12
 * becomes a 12,0,0,0 margin. Converting back returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;
namespace IXVEVO.UnifiedLogin.Utilities
{
    class LeftMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return new Thickness(System.Convert.ToDouble(value), 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
