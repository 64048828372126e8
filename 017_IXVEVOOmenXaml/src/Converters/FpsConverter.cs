/*
 * Converts an int zero to the converter parameter's text, or to "Default" when there is no
 * parameter; any other value becomes its own ToString. Only one-way conversion is supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Xaml.Converters;

public class FpsConverter : IValueConverter
{
    private const string DEFAULT_VALUE = "Default";

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is int s && s == 0
        ? parameter?.ToString() ?? DEFAULT_VALUE
        : value.ToString() ?? DEFAULT_VALUE;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
