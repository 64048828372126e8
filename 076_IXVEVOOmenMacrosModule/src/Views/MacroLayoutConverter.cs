/*
 * Converts a bound double into a layout size, or a KeyInfoType into a border brush or a
 * Visibility, picking the rule by the converter parameter. The parameter's text is compared with
 * the text of string resources in the application resources, so changing a resource's value
 * changes which rule fires. Values that match no rule, including zero and other types, pass
 * through unchanged.
 */
using IXVEVO.Omen.MacrosModule.Models;
using IXVEVO.Omen.MacrosModule.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace IXVEVO.Omen.MacrosModule.Views
{
    public class MacroLayoutConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero and non-double values skip every size rule, so a not-yet-measured 0 stays 0
            // instead of becoming 100 or a negative size.
            if (value is double && 0 != (double)value)
            {
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["KeyAssign"].ToString()))
                {
                    // Example: 800 becomes 800 / 2 + 100 = 500.
                    value = (double)value / 2 + 100;
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["Keys"].ToString()))
                {
                    // The KeyAssign size split four ways: 800 becomes 500 / 4 = 125.
                    value = ((double)value / 2 + 100) / 4;
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["ImgKBWidth"].ToString()))
                {
                    // Two thirds of the input: 900 becomes 600.
                    value = (double)value / 3 * 2;
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["ImgHeight"].ToString()))
                {
                    // Example: 400 becomes 200 - 80 = 120; inputs below 160 give a negative
                    // result.
                    value = (((double)value) / 2) - 80;
                }

                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["ImgKBWidthV2"].ToString()))
                {
                    value = (double)value / 2;
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["ImgHeightV2"].ToString()))
                {
                    // Example: 400 becomes 200 - 32 = 168.
                    value = (((double)value) / 2) - 32;
                }

                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["EditorHeight"].ToString()))
                {
                    // Example: 1000 becomes 760.
                    value = (double)value - 240;
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["EditorWidth"].ToString()))
                {
                    // Keeps three quarters: 800 becomes 800 - 200 = 600.
                    value = ((double)value) - ((double)value / 4);
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["EditorLeftW"].ToString()))
                {
                    // Example: 900 becomes 300 - 80 = 220.
                    value = ((double)value / 3) - 80;
                }
                if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["SavedWidth"].ToString()))
                {
                    // One fifth: 1000 becomes 200.
                    value = ((double)value) / 5;
                }
            }
            // KeyDown yields GreyishBrownColor only for the UpBorderBKColor parameter and KeyUp
            // only for DownBorderBKColor; any other pairing leaves the brush null.
            if (value is KeyInfoType)
            {
                SolidColorBrush? brush = null;
                Visibility visibiovisible = Visibility.Visible;
                KeyInfoType keyInfoType = (KeyInfoType)value;
                switch (keyInfoType)
                {
                    case KeyInfoType.KeyDown:
                        if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["UpBorderBKColor"].ToString()))
                        {
                            brush = System.Windows.Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
                        }
                        break;
                    case KeyInfoType.KeyUp:
                        if (parameter.ToString().Equals(System.Windows.Application.Current.Resources["DownBorderBKColor"].ToString()))
                        {
                            brush = System.Windows.Application.Current.Resources["GreyishBrownColor"] as SolidColorBrush;
                        }
                        break;
                    default:
                        break;
                }
                // A parameter containing "Color" gets the brush, which may be null; any other
                // parameter gets Visible in every case.
                if (parameter.ToString().Contains("Color"))
                {
                    return brush;
                }
                return visibiovisible;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
