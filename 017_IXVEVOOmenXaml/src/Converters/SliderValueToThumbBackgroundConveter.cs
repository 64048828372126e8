/*
 * Chooses a thumb brush from the value, the maximum and a style number. Style 1 maps value/maximum
 * onto a 0–359 hue around the colour wheel; style 2 maps it to a 0–255 grey level. Style 3 is a
 * fixed light grey, and any other style leaves 0, which is black. The RGB integer is written as
 * six hex digits and parsed into a SolidColorBrush.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;

namespace IXVEVO.Omen.Xaml.Converters;

public class SliderValueToThumbBackgroundConveter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        double value = (double)values[0],
            maximum = (double)values[1];

        var styleType = (int)values[2];

        var rgbInt = 0;

        if(styleType == 1)
        {
            // For value 50 and maximum 100, (int)(0.5 × 359) = 179, which falls in the 120–180
            // segment. There 179 % 60 = 59 gives 0x00FF00 | 236 = 0x00FFEC.
            rgbInt = Fun((int)(value / maximum * 359));
        } else if (styleType == 2)
        {
            rgbInt = Fun2((int)(value / maximum * 255));
        } else if (styleType == 3)
        {
            rgbInt = 0xEEEEEE;
        }

        // "x6" zero-pads to six digits, so 0x00FF00 becomes "00ff00" and still parses as #00ff00.
        var hex = rgbInt.ToString("x6");

        Color color = (Color)ColorConverter.ConvertFromString($"#{hex}")!;
        return new SolidColorBrush(color);
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotSupportedException();

    /// <summary>
    /// Each 60-wide segment holds one channel at 0xFF and ramps another by 4 per step, up to 236.
    /// Inputs outside 0–359 fall through every branch and return 0.
    /// </summary>
    private int Fun(int value)
    {
        var color = 0;
        if (value >= 0 && value < 60)
        {
            color = (int)0xFF0000 | (byte)(4 * value) << 8;
        }
        else if (value >= 60 && value < 120)
        {
            value %= 60;
            color = (int)0xFFFF00 - ((byte)(4 * value) << 16);
        }
        else if (value >= 120 && value < 180)
        {
            value %= 60;
            color = (int)0x00FF00 | (byte)(4 * value);
        }
        else if (value >= 180 && value < 240)
        {
            value %= 60;
            color = (int)0x00FFFF - ((byte)(4 * value) << 8);
        }
        else if (value >= 240 && value < 300)
        {
            value %= 60;
            color = (int)0x0000FF | (byte)(4 * value) << 16;
        }
        else if (value >= 300 && value < 360)
        {
            value %= 60;
            color = (int)0xFF00FF - (byte)(4 * value);
        }
        return color;
    }

    private int Fun2(int value)
    {
        var color = 0;
        if (value <= 0)
        {
            value = 1;
        }
        // Copies one byte into red, green and blue, so 128 gives 0x808080. Inputs at or below 0
        // are raised to 1, giving 0x010101.
        color = value << 16 | (ushort)((ushort)value << 8 | value);
        return color;
    }
}
