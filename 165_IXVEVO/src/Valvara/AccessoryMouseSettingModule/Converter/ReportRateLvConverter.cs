/*
 * Maps a slider's double position onto a PollingRate and returns that rate in hertz, or 0 when the
 * position matches none of the four rates.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IXVEVO.Omen.AccessoryMouseSettingModule.Enums;

namespace IXVEVO.Omen.AccessoryMouseSettingModule.Converter
{
    public class ReportRateLvConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // PollingRate is numbered 0 to 3, so 2.0, or 2.7 after truncation, becomes Rate_500
            // and yields 500, while 4.0 matches no case and yields 0.
            var rate = (PollingRate)(double)value;
            int modelValue = 0;

            switch (rate)
            {
                case PollingRate.Rate_125:
                    modelValue = 125;
                    break;

                case PollingRate.Rate_250:
                    modelValue = 250;
                    break;

                case PollingRate.Rate_500:
                    modelValue = 500;
                    break;

                case PollingRate.Rate_1000:
                    modelValue = 1000;
                    break;
            }

            return modelValue;
        }
        /// <summary>
        /// One-way in practice: the parameter comes back for true, otherwise nothing is written to
        /// the source.
        /// </summary>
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
