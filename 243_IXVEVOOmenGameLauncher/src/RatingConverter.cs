/*
 * One-way converter that hides rating text with nothing before the slash. Null, empty and
 * non-string values become empty, as does anything starting with a slash, such as /10. Other
 * strings, such as 8/10, pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.GameLauncher
{
    internal class RatingConverter : IValueConverter
    {
        private const string invalidPrefix = "/";
        private const string invalidRating = "/10";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var score = value as string;

            if (string.IsNullOrEmpty(score))
            {
                return string.Empty;
            }

            if (score.StartsWith(invalidPrefix) || score.StartsWith(invalidRating))
            {
                return string.Empty;
            }

            return score;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
