/*
 * A one-way WPF converter that depends only on whether the bound value is null, not on its
 * contents. Like BoolToVisibilityConverter, the exact parameter "inverse" swaps Visible and
 * Collapsed.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Converter
{
    /// <summary>
    /// Converts a non-null value to Visible and null to Collapsed. 
    /// </summary>
    public class NullToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType,
                              object parameter, CultureInfo culture)
        {
            // Any non-null value counts as true, including false, zero and an empty string.
            // Example: "" gives Visible, and with "inverse" it gives Collapsed.
            var boolVal = value!=null;

            if (parameter != null)
            {
                var parameterValue = parameter.ToString();
                if (parameterValue == "inverse")
                {
                    boolVal = !boolVal;
                }
            }

            return boolVal ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, System.Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // Writing back is not supported. UnsetValue leaves the source untouched.
            return DependencyProperty.UnsetValue;
        }
    }
}
