/*
 * One-way converter that builds a format string. A non-empty text becomes the text in double
 * quotes followed by {0}, so abc gives "abc" {0}. Null, empty or non-string values give {0} alone.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.GameLauncher
{
    internal class QuoteConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;

            if (string.IsNullOrEmpty(text))
            {
                return "{0}";
            }

            return "\"" + text + "\"" + " {0}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
