/*
 * Builds the label text for a system vitals reading in a WPF multi-binding. value[0] names the
 * metric and value[1] is the reading text; usage metrics get a percent suffix and temperatures get
 * a degrees Celsius suffix. The conversion works one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IXVEVO.Omen.TyphonLightingModule.Converter
{
    public class SystemVitalsInfoLabelConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            string infoStr = string.Empty;

            string modeStr = value[0] as string;
            // A null, empty or non-string metric gives an empty label even when a reading is
            // bound.
            if (!string.IsNullOrEmpty(modeStr))
            {
                // A direct cast, so value[1] must be a string or null. A name that fails to parse
                // leaves the reading without a suffix; with CpuTemperature, "45" becomes "45°C".
                infoStr = (string)value[1];
                Enums.SystemVitals mode;
                if (Enum.TryParse<Enums.SystemVitals>(modeStr, out mode))
                {
                    switch (mode)
                    {
                        case Enums.SystemVitals.CpuUtilization:
                        case Enums.SystemVitals.GpuUtilization:
                            infoStr += "%";
                            break;
                        case Enums.SystemVitals.CpuTemperature:
                        case Enums.SystemVitals.GpuTemperature:
                            infoStr += "°C";
                            break;
                        default:
                            break;
                    }
                }
            }

            return infoStr;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
