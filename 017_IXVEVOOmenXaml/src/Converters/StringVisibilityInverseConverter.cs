using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using IXVEVO.Omen.Xaml.Boxes;

namespace IXVEVO.Omen.Xaml.Converters;

/// <summary>
/// Shows an element only while its string has no text: null or empty gives Visible.
/// </summary>
public sealed class StringVisibilityInverseConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        string.IsNullOrEmpty(value as string) ? VisibilityBox.Visible : VisibilityBox.Collapsed;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
