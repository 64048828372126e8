/*
 * Maps a bound value to true when it equals the converter parameter, and maps true back to that
 * parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.Onboarding.Privacy.Converters
{
    internal class RadioBoolToEnumConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return value?.Equals(parameter);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // False or null returns Binding.DoNothing and leaves the source untouched; only true
            // writes the parameter back.
            return value == null || !value.Equals(true) ? Binding.DoNothing : parameter;
        }
    }
}
