/*
 * One-way converter that builds a format string by quoting the value ahead of a {0} placeholder.
 * For example, "Halo" becomes "\"Halo\" {0}", and null or empty becomes "{0}".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    class QuoteConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var originalString = value as string;
            if (string.IsNullOrEmpty(originalString))
            {
                return "{0}";
            }

            return "\"" + originalString + "\"" + " {0}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
