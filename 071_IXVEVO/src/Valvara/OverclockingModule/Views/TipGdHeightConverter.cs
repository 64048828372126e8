/*
 * Adjusts a bound double according to the converter parameter. "Width" gives half the value minus
 * 130, and "secHeight" gives the value minus 25. Zero, non-double values and other parameters pass
 * through unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.Omen.OverclockingModule.Views
{
    public class TipGdHeightConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is double && (double)value != 0.0)
            {
                if (parameter.ToString().Equals("Width"))
                {
                    // For example, 500 becomes 500 / 2 - 130 = 120.
                    value = (double)value / 2 - 130;
                }
                if (parameter.ToString().Equals("secHeight"))
                {
                    value = (double)value - 25;
                }
            }
            return value;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the value unchanged, with no inverse adjustment.
            return value;
        }
    }
}
