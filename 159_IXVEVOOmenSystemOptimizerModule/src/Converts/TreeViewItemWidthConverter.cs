/*
 * Returns the bound width minus 32, and converting back yields UnsetValue so nothing is pushed to
 * the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.SystemOptimizerModule.Converts
{
    public class TreeViewItemWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double or the cast throws; example: 300 becomes 268.
            var actualWidth = ((double)value) - 32;
            return actualWidth;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
