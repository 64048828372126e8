/*
 * Turns a width and a height into a CornerRadius of half the smaller side, so 100×40 gives 20 and
 * the short sides become fully round. Any side below double.Epsilon gives a zero radius.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Xaml.Converters;

public sealed class IsCircularConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values.Length == 2 &&
            values[0] is double width &&
            values[1] is double height)
        {
            if (width < double.Epsilon || height < double.Epsilon)
            {
                return default(CornerRadius);
            }

            var radius = Math.Min(width, height) / 2;
            return new CornerRadius(radius);
        }

        // A wrong value count or non-double inputs return UnsetValue, which makes the binding fall
        // back to its FallbackValue or default.
        return DependencyProperty.UnsetValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
