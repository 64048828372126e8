/*
 * Converts a slider's double position into the DPI number shown for that sensitivity level, such
 * as 2400 for DPI_2400, and returns 0 for any level outside the twelve cases. ConvertBack computes
 * no level: it returns the converter parameter when the incoming value is true and otherwise tells
 * the binding to leave the source alone.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Converter
{
    public class DPILvConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The double-to-enum cast truncates toward zero, so 4.9 is read as the level whose
            // numeric value is 4; a value that is not a boxed double throws InvalidCastException.
            var level = (SensitivityDPI)(double)value;
            int modelValue = 0;

            switch (level)
            {
                case SensitivityDPI.DPI_400:
                    modelValue = 400;
                    break;

                case SensitivityDPI.DPI_800:
                    modelValue = 800;
                    break;

                case SensitivityDPI.DPI_1200:
                    modelValue = 1200;
                    break;

                case SensitivityDPI.DPI_1800:
                    modelValue = 1800;
                    break;

                case SensitivityDPI.DPI_2400:
                    modelValue = 2400;
                    break;

                case SensitivityDPI.DPI_3600:
                    modelValue = 3600;
                    break;

                case SensitivityDPI.DPI_4800:
                    modelValue = 4800;
                    break;

                case SensitivityDPI.DPI_7200:
                    modelValue = 7200;
                    break;

                case SensitivityDPI.DPI_9600:
                    modelValue = 9600;
                    break;

                case SensitivityDPI.DPI_12000:
                    modelValue = 12000;
                    break;

                case SensitivityDPI.DPI_14200:
                    modelValue = 14200;
                    break;

                case SensitivityDPI.DPI_16000:
                    modelValue = 16000;
                    break;
            }

            return modelValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source property unchanged, so false or any non-bool
            // writes nothing back; a null value throws NullReferenceException on the Equals call.
            if (value.Equals(true))
            {
                return parameter;
            }

            return Binding.DoNothing;
        }
    }
}
