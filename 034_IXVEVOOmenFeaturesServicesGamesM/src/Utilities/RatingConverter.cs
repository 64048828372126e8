/*
 * One-way converter that hides ratings without a leading score. Any string starting with "/", such
 * as "/10", becomes empty, as do null and non-strings, while "8/10" passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXVEVO.Omen.Features.Services.Games.Module.Utilities
{
    class RatingConverter : IValueConverter
    {
        private const string invalidPrefix = "/";
        private const string invalidRating = "/10";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var originalString = value as string;
            if (string.IsNullOrEmpty(originalString) ||  originalString.StartsWith(invalidPrefix) || originalString.StartsWith(invalidRating))
            {
                return string.Empty;
            }

            return originalString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
