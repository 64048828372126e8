/*
 * A multi-binding converter that joins the first value with the second value in parentheses. For
 * example, "Gaming" and 12 give "Gaming (12)".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Deals.Module.Converter
{
    public class StringFormatConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or empty values array throws, so the binding must supply at least one value.
            if (values == null || values.Length == 0)
            {
                throw new ArgumentNullException("Values can not be null");
            }

            String res = String.Empty;
            if (values.Length > 1)
            {
                // Convert.ToString turns null into an empty string, so a null count gives "Gaming
                // ()". Values after the second are ignored.
                res = System.Convert.ToString(values[0]) + " (" + System.Convert.ToString(values[1]) + ")";
            }
            else
            {
                res = System.Convert.ToString(values[0]);
            }
            return res;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
