/*
 * Maps a macro status to a Visibility for a one-way binding: Visible only for ASSIGNED, and
 * Collapsed for null or any other status.
 */
using System;
using System.Windows;
using System.Windows.Data;
using IXVEVO.Omen.KeyboardRemapModule.Models;

namespace IXVEVO.Omen.KeyboardRemapModule.Converter
{
    public class KeyStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibility = Visibility.Collapsed;
            if (value != null)
            {
                // The value is parsed from its text, so both a MACRO_STATUS value and a string
                // holding a member name work; text that matches no member makes Enum.Parse throw.
                MACRO_STATUS state =(MACRO_STATUS) Enum.Parse(typeof(MACRO_STATUS), value.ToString());
                if (state == MACRO_STATUS.ASSIGNED)
                {
                    visibility = Visibility.Visible;
                }
            }
            return visibility;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
