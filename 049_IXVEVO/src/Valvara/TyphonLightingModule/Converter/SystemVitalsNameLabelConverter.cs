/*
 * Turns a system vitals metric name, given as a string, into its localized display name from the
 * module's resources for a WPF binding. The conversion works one way only.
 */
using System.Globalization;
using System.Windows.Data;
using Text = IXVEVO.Omen.TyphonLightingModule.Properties.Resources;

namespace IXVEVO.Omen.TyphonLightingModule.Converter
{
    public class SystemVitalsNameLabelConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string nameStr = string.Empty;

            // Non-string input or an unparsable name gives an empty string. Enum.TryParse accepts
            // a member name or its numeric text.
            if (value is string
                && System.Enum.TryParse(value as string, out Enums.SystemVitals mode))
            {
                // A numeric string outside the defined members still parses but matches no case,
                // so the label stays empty.
                switch (mode)
                {
                    case Enums.SystemVitals.CpuUtilization:
                        nameStr = Text.Text_CpuUsage;
                        break;
                    case Enums.SystemVitals.GpuUtilization:
                        nameStr = Text.Text_GpuUsage;
                        break;
                    case Enums.SystemVitals.CpuTemperature:
                        nameStr = Text.Text_CPUTemperature;
                        break;
                    case Enums.SystemVitals.GpuTemperature:
                        nameStr = Text.Text_GPUTemperature;
                        break;
                }
            }
            
            return nameStr;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
