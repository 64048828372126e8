/*
 * Maps a bound flag to an opacity for WPF bindings: true gives full opacity 1, false gives 0.5,
 * and conversion runs only one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.LCDDisplayModule.Converter;
public class BoolToOpacityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            if ((bool)value)
            {
                return 1;
            }
            else
                return 0.5;
        }
        catch
        {
            // A null or non-bool value makes the cast throw, and this fallback shows the element
            // at full opacity.
            return 1;
        }
    }
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
