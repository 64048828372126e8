/*
 * A one-way WPF converter that maps true to Visible and false to Collapsed, and swaps the two when
 * the converter parameter is "inverse".
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Converter
{
    /// <summary>
    /// Converts bool? value to Visibility. 
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType,
                              object parameter, CultureInfo culture)
        {
            // The value is unboxed directly as bool, so it must be a boxed bool.
            var boolVal = (bool)value;

            if (parameter != null)
            {
                var parameterValue = parameter.ToString();
                // Only the exact, case-sensitive string "inverse" flips the result. Any other
                // parameter is ignored.
                if (parameterValue == "inverse")
                {
                    boolVal = !boolVal;
                }
            }

            return  boolVal ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // UnsetValue tells the binding engine that no value flows back to the source.
            return DependencyProperty.UnsetValue;
        }
    }
}
