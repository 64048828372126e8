/*
 * WPF converter that turns a bool into a Visibility, where the converter parameter can invert the
 * value or make false map to Hidden instead of Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace OmenFeedback.Converter
{
    //Used to toggle visibility based on the incoming bool
    public class BoolToVisibilityConverter : IValueConverter
    {
        readonly string Invert = "!";
        readonly string Hidden = "hidden";

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var returnResult = Visibility.Collapsed;
            bool isVisible;

            if(value is bool)
            {
                isVisible = (bool)value;
            }
            else
            {
                // Input that is not a bool passes through unchanged instead of being mapped.
                return value;
            }
            if(parameter is string par && !string.IsNullOrEmpty(par))
            {
                // Any "!" in the parameter inverts the value, and "hidden" in any letter case
                // picks Hidden for false; for example "!hidden" with true gives Hidden.
                if (par.Contains(Invert))
                {
                    isVisible = !isVisible;
                }
                if((par.IndexOf(Hidden, System.StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    returnResult = Visibility.Hidden;
                }
            }            

            if (isVisible)
            {
                returnResult = Visibility.Visible;
            }
            return returnResult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported; UnsetValue tells the binding that no value is
            // produced.
            return DependencyProperty.UnsetValue;
        }
    }
}
