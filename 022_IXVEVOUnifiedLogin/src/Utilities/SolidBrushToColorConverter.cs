/*
 * WPF value converter that exposes the Color of a SolidColorBrush to bindings that need a Color;
 * it converts one way only.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace IXVEVO.UnifiedLogin.Utilities
{
    [ValueConversion(typeof(SolidColorBrush), typeof(System.Windows.Media.Color))]
    public class SolidBrushToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, gradient brushes and every other type map to Transparent instead of failing
            // the binding.
            if (!(value is SolidColorBrush))
            {
                return Colors.Transparent;
            }
            else
            {
                return ((SolidColorBrush)value).Color;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting a Color back to a brush is not supported, so a two-way binding throws
            // here.
            throw new NotSupportedException();
        }
    }
}
