/*
 * Immutable snapshot from GetPerfMonitorData that pairs display strings and a text brush with the
 * raw percentage and temperature numbers.
 */
using System.Windows.Media;

namespace IXVEVO.Omen.Features.Services.Homepage.Module.Models
{
    public class TemperatureUsageData
    {
        public string TemperatureString { get; }
        public string PercentageString { get; }
        public double PercentageDouble { get; }
        public SolidColorBrush TemperatureStringColor { get; }
        public int Temperature { get; }
        public bool Inactive { get; }

        public TemperatureUsageData(string temperatureString, string percentageString, double percentageDouble, SolidColorBrush temperatureStringColor, int temperature)
        {
            TemperatureString = temperatureString;
            PercentageString = percentageString;
            PercentageDouble = percentageDouble;
            TemperatureStringColor = temperatureStringColor;
            Temperature = temperature;
            // Inactive is get-only and set only here, so every instance built by this constructor
            // reports false.
            Inactive = false;
        }
    }
}
