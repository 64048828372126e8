/*
 * One-way converter that passes a string link through UrlValidator.SetProperFormat. Null, empty or
 * non-string values give an empty string instead.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    class QuoteLinkConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var originalString = value as string;
            if (string.IsNullOrEmpty(originalString))
            {
                return string.Empty;
            }
            return UrlValidator.SetProperFormat(originalString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
