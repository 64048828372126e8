/*
 * Turns a slider's double position into a brush: the value is cast to a sensitivity level, whose
 * integer value keys the shared DPI color table, and the stored string is parsed as a WPF color.
 * ConvertBack returns the parameter only for true.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;
using IXVEVO.Omen.AccessoryMouseSettingModule.Models;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Converter
{
    public class DPILvColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var level = (SensitivityDPI)(double)value;
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(MelrodexInfoHelper.DPIColorTable[(int)(level)]));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.Equals(true))
            {
                return parameter;
            }

            return Binding.DoNothing;
        }
    }
}
